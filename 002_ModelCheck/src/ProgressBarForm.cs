/*
 * A fixed dialog that shows a progress bar and a "current/maximum" label, which the caller
 * advances through Step.
 */
using System;
using System.Windows.Forms;

namespace ModelCheck
{
    public partial class ProgressBarForm : Form
    {
        public ProgressBarForm()
        {
            InitializeComponent();
            // Hiding the control box removes the title-bar buttons, so only the caller closes the
            // form.
            this.ControlBox = false;
        }

        public int Min
        {
            get { return this.progressBar.Minimum; }
            set { this.progressBar.Minimum = value; }
        }

        public int Max
        {
            get { return this.progressBar.Maximum; }
            set { this.progressBar.Maximum = value; }
        }

        public void Step(int pos=1)
        {
            // Value is not clamped here. Going past Maximum makes the ProgressBar setter throw;
            // for example, Step() with Max 10 and Value 10 throws.
            this.progressBar.Value += pos;
            // Each control is repainted at once so the display refreshes while the caller loops on
            // the UI thread. After three of ten steps the label reads 3/10.
            this.progressBar.Update();
            this.labelProgress.Text = this.progressBar.Value.ToString() + "/" + this.progressBar.Maximum.ToString();
            this.labelProgress.Update();
            this.Update();
        }

        public int Current
        {
            get { return this.progressBar.Value; }
        }

        private void button1_Click(object sender, EventArgs e)
        {
            this.Close();
        }
    }
}
