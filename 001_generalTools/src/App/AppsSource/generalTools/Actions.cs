/*
 * Asks the user to confirm a remove or update step with a Yes/No dialog that carries the caller's
 * title, and returns true only when Yes is clicked.
 */
using System;
using System.Data.SQLite;
using System.Windows.Forms;


namespace generalTools
{
    public class Actions
    {
        public bool Remove(string title)
        {
            // Any exception while showing the dialog counts as a refusal, so callers get false and
            // never see an exception.
            try {
                if ((MessageBox.Show("Proceed with the removing process?", title, 
                MessageBoxButtons.YesNo, MessageBoxIcon.Question) == 
                DialogResult.Yes))
                    return true;
                else
                    return false;
            }
            catch(Exception) { return false;  }
        }

        public bool Update(string title)
        {
            try {
                if ((MessageBox.Show("Proceed with the updating process?", title, 
                MessageBoxButtons.YesNo, MessageBoxIcon.Question) == 
                DialogResult.Yes))
                    return true;
                else
                    return false;
            }
            catch(Exception) { return false;  }
        }
    }
}
