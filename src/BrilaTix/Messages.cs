/*
 * Builds the program's simple WinForms dialogs: a message box, a yes/no box, and two small status
 * forms, one of them with a progress bar. The status forms are sized to their text and centred on
 * the primary screen's working area. They are then returned unshown, for the caller to show and
 * close. SetProgressBarValue later finds the bar by its control name.
 */
using System.Windows.Forms;
using System.Drawing;


namespace BrilaTix
{
    public class Messages
    {
        static public void ShowMessageBox(string msg, string title)
        {
            MessageBox.Show(msg, title);
        }

        /// <summary>
        /// Returns DialogResult.Yes or DialogResult.No.
        /// </summary>
        static public DialogResult AskMessageBox(string msg, string title)
        {
            return MessageBox.Show(msg, title, MessageBoxButtons.YesNo);
        }

        /// <summary>
        /// Lays the form out at its initial size first, then measures msg in the form's font. The
        /// client area is widened to the text width plus 100 pixels, and the height stays 34. For
        /// example, a 200-pixel message gives a 300 x 34 client area.
        /// </summary>
        static public Form CreateMessageForm(string msg, string appName)
        {
            Form form = new Form();
            Label label = new Label();

            form.SuspendLayout();

            label.AutoSize = true; 
	        label.Location = new System.Drawing.Point(51, 9);
            label.Name = "label";
            label.Size = new System.Drawing.Size(40, 13);
            label.TabIndex = 0;
            label.Text = msg;

            form.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            form.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            form.ClientSize = new System.Drawing.Size(148, 34);
            form.ControlBox = false;
            form.Controls.Add(label);
            form.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
            form.Name = "MessageForm";
            form.Text = appName;

            form.ResumeLayout(false);
            form.PerformLayout();

            int width;
            System.Drawing.SizeF TextSize;
            using (System.Drawing.Graphics g = form.CreateGraphics())
                TextSize = g.MeasureString(msg, form.Font);
            width = (int)TextSize.Width;
            form.ClientSize = new System.Drawing.Size(width + 100, form.ClientSize.Height);

            System.Drawing.Point formLocation = new System.Drawing.Point();
            Screen primaryScreen = Screen.PrimaryScreen;
            formLocation.X = (primaryScreen.WorkingArea.Width - form.Size.Width) / 2;
            formLocation.Y = (primaryScreen.WorkingArea.Height - form.Size.Height) / 2;

            form.Location = formLocation;

            return form;
        }

        static public Form CreateProgressMessageForm(string msg, string appName)
        {
            Form form = new Form();
            Label label = new Label();
            ProgressBar progressBar = new ProgressBar();

            form.SuspendLayout();

            label.AutoSize = true;
            label.Location = new System.Drawing.Point(56, 9);
            label.Name = "label";
            label.Size = new System.Drawing.Size(40, 13);
            label.TabIndex = 0;
            label.Text = msg;

            // The bar is anchored left and right, so the widening below stretches it by the same
            // amount. A 200-pixel message turns the 146-pixel client into 300 and the bar from 120
            // into 274 pixels.
            progressBar.Anchor = ((AnchorStyles)((AnchorStyles.Top | AnchorStyles.Left) | AnchorStyles.Right));
            progressBar.Location = new System.Drawing.Point(12, 28);
            // SetProgressBarValue looks the bar up by this name, so the two must match.
            progressBar.Name = "progressBar";
            progressBar.Size = new System.Drawing.Size(120, 23);
            progressBar.TabIndex = 1;

            form.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            form.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            form.ClientSize = new System.Drawing.Size(146, 61);
            form.ControlBox = false;
            form.Controls.Add(progressBar);
            form.Controls.Add(label);
            form.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
            form.Name = "ProgressMessageForm";
            form.Text = appName;

            form.ResumeLayout(false);
            form.PerformLayout();

            int width;
            System.Drawing.SizeF TextSize;
            using (System.Drawing.Graphics g = form.CreateGraphics())
                TextSize = g.MeasureString(msg, form.Font);
            width = (int)TextSize.Width;
            form.ClientSize = new System.Drawing.Size(width + 100, form.ClientSize.Height);

            System.Drawing.Point formLocation = new System.Drawing.Point();
            Screen primaryScreen = Screen.PrimaryScreen;
            formLocation.X = (primaryScreen.WorkingArea.Width - form.Size.Width) / 2;
            formLocation.Y = (primaryScreen.WorkingArea.Height - form.Size.Height) / 2;

            form.Location = formLocation;

            return form;
        }

        /// <summary>
        /// Does nothing when the form has no control named progressBar. value must lie within the
        /// bar's Minimum..Maximum (0..100 unless changed), or the ProgressBar throws
        /// ArgumentOutOfRangeException.
        /// </summary>
        static public void SetProgressBarValue(int value, Form form)
        {
            Control control = form.Controls["progressBar"];
            if (control != null)
            {
                ProgressBar progressBar = (control as ProgressBar);
                progressBar.Value = value;
            }
        }
    }

    public class UserInformation
    {
        public string name;
        public string value;
    }
}
