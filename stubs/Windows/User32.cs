// Stands in for the user32 clipboard-notification API (AddClipboardFormatListener,
// RemoveClipboardFormatListener, SetClipboardViewer, ChangeClipboardChain, SendMessage), which Mono
// lacks. Clipboard changes are found by polling on the UI thread and delivered to the windows of
// this process as WM_CLIPBOARDUPDATE (format listeners) or WM_DRAWCLIPBOARD (head of the viewer chain).
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.Text;
using System.Windows.Forms;

namespace Windows
{
    public static class User32
    {
        const int PollInterval = 500;

        static readonly MethodInfo wndProc = typeof(Control).GetMethod("WndProc",
            BindingFlags.Instance | BindingFlags.NonPublic, null, new Type[] { typeof(Message).MakeByRefType() }, null);
        static readonly List<IntPtr> formatListeners = new List<IntPtr>();
        static IntPtr viewerHead = IntPtr.Zero;
        static Timer pollTimer;
        static string lastSignature;

        public static bool AddClipboardFormatListener(HWnd hWnd)
        {
            if (Control.FromHandle(hWnd) == null || formatListeners.Contains(hWnd))
                return false;
            formatListeners.Add(hWnd);
            UpdatePolling();
            return true;
        }

        public static bool RemoveClipboardFormatListener(HWnd hWnd)
        {
            bool removed = formatListeners.Remove(hWnd);
            UpdatePolling();
            return removed;
        }

        /// <summary>
        /// Puts the window at the head of the viewer chain and returns the previous head, which the
        /// window must forward WM_DRAWCLIPBOARD and WM_CHANGECBCHAIN to.
        /// </summary>
        public static HWnd SetClipboardViewer(HWnd hWndNewViewer)
        {
            IntPtr previous = viewerHead;
            viewerHead = hWndNewViewer;
            UpdatePolling();
            return previous;
        }

        /// <summary>
        /// Takes hWndRemove out of the viewer chain. When it is not the head, the chain is told
        /// through WM_CHANGECBCHAIN, so the viewer before it links hWndNewNext in.
        /// </summary>
        public static bool ChangeClipboardChain(HWnd hWndRemove, HWnd hWndNewNext)
        {
            if (viewerHead == (IntPtr)hWndRemove)
            {
                viewerHead = hWndNewNext;
            }
            else if (viewerHead != IntPtr.Zero)
            {
                SendMessage(viewerHead, WindowsMessage.WM_CHANGECBCHAIN, hWndRemove, hWndNewNext);
            }
            UpdatePolling();
            return true;
        }

        /// <summary>
        /// Runs the message through the window procedure of a window of this process and returns its
        /// result; a null or unknown window gets nothing and gives IntPtr.Zero.
        /// </summary>
        public static IntPtr SendMessage(HWnd hWnd, WindowsMessage msg, IntPtr wParam, IntPtr lParam)
        {
            Control target = hWnd == IntPtr.Zero ? null : Control.FromHandle(hWnd);
            if (target == null || target.IsDisposed)
                return IntPtr.Zero;

            Message m = Message.Create(hWnd, (int)msg, wParam, lParam);
            object[] args = new object[] { m };
            wndProc.Invoke(target, args);
            return ((Message)args[0]).Result;
        }

        static void UpdatePolling()
        {
            bool needed = formatListeners.Count > 0 || viewerHead != IntPtr.Zero;
            if (needed && pollTimer == null)
            {
                lastSignature = GetClipboardSignature();
                pollTimer = new Timer();
                pollTimer.Interval = PollInterval;
                pollTimer.Tick += PollTimer_Tick;
                pollTimer.Start();
            }
            else if (!needed && pollTimer != null)
            {
                pollTimer.Stop();
                pollTimer.Dispose();
                pollTimer = null;
            }
        }

        static void PollTimer_Tick(object sender, EventArgs e)
        {
            string signature = GetClipboardSignature();
            if (signature == null || signature == lastSignature)
                return;
            lastSignature = signature;

            foreach (IntPtr listener in formatListeners.ToArray())
            {
                if (Control.FromHandle(listener) == null)
                    formatListeners.Remove(listener);
                else
                    SendMessage(listener, WindowsMessage.WM_CLIPBOARDUPDATE, IntPtr.Zero, IntPtr.Zero);
            }
            if (viewerHead != IntPtr.Zero)
                SendMessage(viewerHead, WindowsMessage.WM_DRAWCLIPBOARD, IntPtr.Zero, IntPtr.Zero);
            UpdatePolling();
        }

        /// <summary>
        /// Sums up the clipboard: its formats, plus the content of every format held as text, bytes
        /// or a stream (images and file lists are not fetched). Null when the clipboard can't be read.
        /// </summary>
        static string GetClipboardSignature()
        {
            IDataObject data;
            try
            {
                data = Clipboard.GetDataObject();
            }
            catch (ExternalException)
            {
                return null;
            }
            if (data == null)
                return string.Empty;

            var signature = new StringBuilder();
            using (var md5 = MD5.Create())
            {
                foreach (string format in data.GetFormats(false))
                {
                    signature.Append(format).Append('\0');
                    if (format == DataFormats.Bitmap || format == DataFormats.Dib || format == DataFormats.FileDrop
                        || format == DataFormats.EnhancedMetafile || format == DataFormats.MetafilePict || format == DataFormats.Tiff)
                        continue;

                    object value;
                    try
                    {
                        value = data.GetData(format, false);
                    }
                    catch (ExternalException)
                    {
                        return null;
                    }
                    byte[] bytes = value as byte[];
                    if (value is string)
                        bytes = Encoding.UTF8.GetBytes((string)value);
                    else if (value is System.IO.MemoryStream)
                        bytes = ((System.IO.MemoryStream)value).ToArray();
                    if (bytes != null)
                        signature.Append(Convert.ToBase64String(md5.ComputeHash(bytes))).Append('\0');
                }
            }
            return signature.ToString();
        }
    }
}
