/*
 * Watches the system clipboard for one window handle and raises ClipboardChanged when its content
 * changes. On OS major version above 5 it registers as a format listener; otherwise it joins the
 * older clipboard viewer chain and must pass messages on to the next viewer. The owner has to feed
 * its window messages into WndProc for events to fire. Unsubscribe, Dispose or the finalizer
 * removes the registration in the same mode it was made.
 */
using System;
using System.Windows.Forms;
using Windows;

namespace SolteLio
{
    class ClipboardSubscriber : IDisposable
    {
        private Boolean supports_AddClipboardFormatListener = false;
        public HWnd hWndListener { get; private set; }
        public HWnd hWndNext { get; private set; }

        public ClipboardSubscriber(IntPtr hWndOwner)
        {
            hWndListener = hWndOwner;

            if (Environment.OSVersion.Version.Major > 5)
            {
                supports_AddClipboardFormatListener = true;
            }

            RegisterListener();
        }

        private void RegisterListener()
        {
            if (supports_AddClipboardFormatListener == true)
            {
                Windows.User32.AddClipboardFormatListener(hWndListener);
            }
            else
            {
                // SetClipboardViewer returns the previous head of the chain; it is kept so change
                // and chain messages can be passed on.
                hWndNext = Windows.User32.SetClipboardViewer(hWndListener);
            }
        }

        public void WndProc(ref Message m)
        {
            WindowsMessage msg = (WindowsMessage)m.Msg;

            // In listener mode, chain messages are not ours to handle, so everything but the
            // update message is dropped.
            if (supports_AddClipboardFormatListener == true && msg != WindowsMessage.WM_CLIPBOARDUPDATE)
            {
                return;
            }

            switch (msg)
            {
                case WindowsMessage.WM_DRAWCLIPBOARD: //Content has changed.
                {
                    // After disposal this break leaves the switch; otherwise control falls through
                    // to the raise and forward below.
                    if (disposed == true)
                    {
                        break;
                    }
                }

                ClipboardChanged.Raise(this);
                Windows.User32.SendMessage(hWndNext, msg, m.WParam, m.LParam);
                break;

                case WindowsMessage.WM_CHANGECBCHAIN: //Chain of viewers has changed.
                {
                    if (disposed == true)
                    {
                        break;
                    }

                    // WParam names the window leaving the chain; if it is our successor, its own
                    // successor from LParam takes its place, otherwise the notice is passed down.
                    if (m.WParam == hWndNext) //This window is first in the chain.
                    {
                        hWndNext = m.LParam; //The next window.
                    }
                    else //Not the first window.
                    {
                        Windows.User32.SendMessage(hWndNext, msg, m.WParam, m.LParam);
                    }
                }
                break;
                case WindowsMessage.WM_CLIPBOARDUPDATE:
                {
                    ClipboardChanged.Raise(this);
                }
                break;
            }
        }

        #region IDisposable

        public event EventHandler ClipboardChanged;
        Boolean disposed = false;

        void IDisposable.Dispose()
        {
            if (supports_AddClipboardFormatListener == true)
            {
                Windows.User32.RemoveClipboardFormatListener(hWndListener);
            }
            else
            {
                // ChangeClipboardChain relinks the viewer chain around this window using the
                // stored successor.
                Windows.User32.ChangeClipboardChain(hWndListener, hWndNext);
            }

            disposed = true;

            GC.SuppressFinalize(this);
        }

        ~ClipboardSubscriber()
        {
            Unsubscribe();
        }

        public void Unsubscribe()
        {
            ((IDisposable)this).Dispose();
        }

        #endregion
    }
}
