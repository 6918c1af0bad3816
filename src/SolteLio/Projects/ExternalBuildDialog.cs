/*
 * Shows the wait box for an external build. StartTimer begins counting, and each 250 ms tick
 * refreshes the elapsed time and checks the process set through BuildProcess. Closing the form for
 * any reason stops the count and kills the tool if it is still running.
 */
using System;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;

namespace SolteLio.Projects
{
	/// <summary>
	/// Shows the seconds elapsed while an external build tool runs. It closes itself when the tool
	/// exits; closing it before that stops the tool, so the build no longer waits on it.
	/// </summary>
	class ExternalBuildDialog : Form
	{
		Label lblFile;
		Label lblTime;
		Timer timer;
		Stopwatch clock = new Stopwatch();
		/// <summary>
		/// Seconds already counted before StartTimer, added to the stopwatch so the shown time can
		/// carry on from an earlier count.
		/// </summary>
		int startSeconds;
		Process process;

		public ExternalBuildDialog()
		{
			Text = "External Build";
			FormBorderStyle = FormBorderStyle.FixedDialog;
			MaximizeBox = MinimizeBox = false;
			ShowInTaskbar = false;
			StartPosition = FormStartPosition.CenterParent;
			ClientSize = new Size(360, 96);

			lblFile = new Label { Location = new Point(12, 12), AutoSize = true };
			lblTime = new Label { Location = new Point(12, 36), AutoSize = true };
			var btnAbort = new Button { Text = "Abort", Location = new Point(273, 62), DialogResult = DialogResult.Cancel };
			CancelButton = btnAbort;
			Controls.AddRange(new Control[] { lblFile, lblTime, btnAbort });

			timer = new Timer { Interval = 250 };
			timer.Tick += timer_Tick;
		}

		public string Filename
		{
			set { lblFile.Text = "Waiting for the external build of " + value; }
		}

		public Process BuildProcess
		{
			set { process = value; }
		}

		public void StartTimer(int secondsElapsed)
		{
			startSeconds = secondsElapsed;
			clock.Restart();
			ShowTime();
			timer.Start();
		}

		public void StopTimer()
		{
			timer.Stop();
			clock.Stop();
		}

		void timer_Tick(object sender, EventArgs e)
		{
			ShowTime();
			if (process != null && process.HasExited)
				Close();
		}

		void ShowTime()
		{
			// The stopwatch part is truncated, so StartTimer(5) followed by 2.6 s shows "7 seconds
			// elapsed".
			lblTime.Text = (startSeconds + (int)clock.Elapsed.TotalSeconds) + " seconds elapsed";
		}

		protected override void OnFormClosed(FormClosedEventArgs e)
		{
			StopTimer();
			// Runs on every close, including the one from timer_Tick; a tool that has already
			// exited is left alone.
			if (process != null && !process.HasExited)
				process.Kill();
			base.OnFormClosed(e);
		}

		protected override void Dispose(bool disposing)
		{
			// The timer isn't in the form's Controls, so the form disposes it itself.
			if (disposing)
				timer.Dispose();
			base.Dispose(disposing);
		}
	}
}
