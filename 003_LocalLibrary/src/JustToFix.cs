/*
 * Defines an empty Windows Forms form with font-based autoscaling and a 120 by 0 client area;
 * Dispose also releases the component container when it exists.
 */
using System.Windows.Forms;
namespace LocalLibrary
{
    public class JustToFix : Form
    {
        private System.ComponentModel.IContainer components = null;
        public JustToFix()
        {
            InitializeComponent();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // JustToFix
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(120, 0);
            this.Name = "JustToFix";
            this.Text = "JustToFix";
            this.ResumeLayout(false);

        }
    }
}
