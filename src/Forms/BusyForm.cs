/*
 * Ties a ThreadWorkerData to a small dialog. The constructor subscribes to the worker's
 * StatusUpdate and ThreadExit events. Their handlers run on the worker thread and post their work
 * to the context captured at construction. A 200 ms timer moves a single filled dot along eight
 * hollow ones. The Cancel button and early closing both call the worker's Cancel. The closing
 * handler also unhooks the worker events and stops the timer, so later worker events no longer
 * reach this form.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Threading;
using System.Windows.Forms;
using TeachMe.Application.Controls;
using TeachMe.Application.Events;

namespace TeachMe.Application.Forms
{
    /// <summary>
    /// Shown while a worker thread runs: the wait caption, the worker's status and a moving
    /// progress. It closes itself when the worker exits; closing it earlier cancels the work.
    /// </summary>
    public class BusyForm : PseudoModalForm
    {
        private readonly ThreadWorkerData _workerData;
        // The worker raises its events on its own thread; they are posted to the UI thread here.
        private readonly SynchronizationContext _syncContext;
        private int _step;

        private IContainer components;
        private Label lbCaption;
        private Label lbStatus;
        private Progress progress;
        private Button bCancel;
        private System.Windows.Forms.Timer timer;

        public BusyForm(ThreadWorkerData workerData)
        {
            _workerData = workerData;

            InitializeComponent();

            // Read after the controls are created, on the thread that owns the form; every post
            // from the worker's handlers runs back on that thread.
            _syncContext = SynchronizationContext.Current;
            _workerData.StatusUpdate += OnStatusUpdate;
            _workerData.ThreadExit += OnThreadExit;
        }

        public string WaitCaption
        {
            get { return lbCaption.Text; }
            set { lbCaption.Text = value; }
        }

        #region Event Handlers

        private void OnStatusUpdate(object sender, StatusUpdateEventArgs e)
        {
            _syncContext.Post(state =>
                                  {
                                      // A post can still be queued after the form has closed and
                                      // been disposed; this check keeps it from touching disposed
                                      // controls.
                                      if (!IsDisposed)
                                      {
                                          lbStatus.Text = e.StatusText;
                                      }
                                  }, null);
        }

        private void OnThreadExit(object sender, EventArgs e)
        {
            _syncContext.Post(state =>
                                  {
                                      if (!IsDisposed)
                                      {
                                          Close();
                                      }
                                  }, null);
        }

        private void OnTimerTick(object sender, EventArgs e)
        {
            // Wraps around the item count. With 8 items and _step starting at 0, the ticks light
            // item 1, 2, ..., 7, then 0 again.
            _step = (_step + 1) % progress.Items.Count;
            for (int i = 0; i < progress.Items.Count; i++)
            {
                progress.Items[i].Pressed = i == _step;
                progress.Items[i].Text = i == _step ? "\u25cf" : "\u25cb";
            }
            progress.Invalidate();
        }

        private void OnCancelClick(object sender, EventArgs e)
        {
            _workerData.Cancel();
        }

        private void OnFormClosing(object sender, FormClosingEventArgs e)
        {
            // Closed before the worker exited (e.g. by the close box): the work is cancelled, so
            // its unfinished results are not used.
            if (!_workerData.Exiting)
            {
                _workerData.Cancel();
            }
            // Unhooking lets the worker keep running after the form is gone without posting into
            // it.
            _workerData.StatusUpdate -= OnStatusUpdate;
            _workerData.ThreadExit -= OnThreadExit;
            timer.Enabled = false;
        }

        #endregion Event Handlers

        #region Windows

        protected override void Dispose(bool disposing)
        {
            // components owns the timer, so disposing it also releases the timer.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new Container();
            this.lbCaption = new Label();
            this.lbStatus = new Label();
            this.progress = new Progress();
            this.bCancel = new Button();
            this.timer = new System.Windows.Forms.Timer(this.components);
            this.SuspendLayout();
            // 
            // lbCaption
            // 
            this.lbCaption.Font = new Font(this.Font, FontStyle.Bold);
            this.lbCaption.Location = new Point(12, 12);
            this.lbCaption.Name = "lbCaption";
            this.lbCaption.Size = new Size(310, 20);
            // 
            // lbStatus
            // 
            this.lbStatus.Location = new Point(12, 36);
            this.lbStatus.Name = "lbStatus";
            this.lbStatus.Size = new Size(310, 20);
            // 
            // progress
            // 
            this.progress.AntiAliasing = true;
            this.progress.ContentColor = Color.White;
            this.progress.Items = new List<Progress.Item>();
            for (int i = 0; i < 8; i++)
            {
                this.progress.Items.Add(new Progress.Item { Text = "\u25cb" });
            }
            this.progress.Location = new Point(12, 60);
            this.progress.Name = "progress";
            this.progress.PenColor = Color.SteelBlue;
            this.progress.PenWidth = 1;
            this.progress.Radius = 6;
            this.progress.Size = new Size(310, 30);
            this.progress.TextColor = Color.SteelBlue;
            // 
            // bCancel
            // 
            this.bCancel.DialogResult = DialogResult.Cancel;
            this.bCancel.Location = new Point(247, 100);
            this.bCancel.Name = "bCancel";
            this.bCancel.Size = new Size(75, 25);
            this.bCancel.Text = Properties.Resources.Cancel;
            this.bCancel.UseVisualStyleBackColor = true;
            this.bCancel.Click += new EventHandler(this.OnCancelClick);
            // 
            // timer
            // 
            this.timer.Enabled = true;
            this.timer.Interval = 200;
            this.timer.Tick += new EventHandler(this.OnTimerTick);
            // 
            // BusyForm
            // 
            this.CancelButton = this.bCancel;
            this.ClientSize = new Size(334, 137);
            this.Controls.Add(this.lbCaption);
            this.Controls.Add(this.lbStatus);
            this.Controls.Add(this.progress);
            this.Controls.Add(this.bCancel);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "BusyForm";
            this.ShowInTaskbar = false;
            this.Text = Properties.Resources.MessageBoxCaption;
            this.FormClosing += new FormClosingEventHandler(this.OnFormClosing);
            this.ResumeLayout(false);
        }

        #endregion
    }
}
