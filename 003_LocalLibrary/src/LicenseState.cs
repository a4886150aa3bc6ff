/*
 * Tracks a 31-day license window. SetState stores the activation time as a property. RemainingDays
 * parses that stored value as six semicolon-separated numbers and subtracts the whole days elapsed
 * from 31. IsActive is true while that count is zero or more.
 */
using System;
using generalTools;

namespace LocalLibrary
{
    public class LicenseState
    {
        public static void SetState()
        {
            var Prt = new Property();
            Licenses License = new Licenses();
            // RemainingDays expects the stored text as year;month;day;hour;minute;second.
            Prt.Set_String(key.LicenseActivationTime, License.LicenseActivationTime());
        }

        public static bool IsActive()
        {
            // The last day, with 0 days left, still counts as active.
            if (RemainingDays() >= 0)
            {
                return true;
            }
            return false;
        }
       
       public static int RemainingDays()
        {
            var Prt = new Property();
            Tools Tool= new Tools();
            try
            {
                // Each part re-reads and re-splits the property. Fewer than six parts or a
                // non-number throws and is caught below.
                int oldYear = int.Parse(Tool.WordsSplit(Prt.Get_String(key.LicenseActivationTime), ';')[0]);
                int oldMonth = int.Parse(Tool.WordsSplit(Prt.Get_String(key.LicenseActivationTime), ';')[1]);
                int oldDay = int.Parse(Tool.WordsSplit(Prt.Get_String(key.LicenseActivationTime), ';')[2]);
                int oldHour = int.Parse(Tool.WordsSplit(Prt.Get_String(key.LicenseActivationTime), ';')[3]);
                int oldMinute = int.Parse(Tool.WordsSplit(Prt.Get_String(key.LicenseActivationTime), ';')[4]);
                int oldSecond = int.Parse(Tool.WordsSplit(Prt.Get_String(key.LicenseActivationTime), ';')[5]);
                DateTime OldTime = new DateTime(oldYear, oldMonth, oldDay, oldHour, oldMinute, oldSecond);              
                // Today's date at midnight is compared with an activation time that has a clock
                // time. Activated at 15:00 and checked 30 days later gives a span of 29 days 9
                // hours, so Days is 29 and the result is 31 − 29 = 2.
                DateTime NewTime = DateTime.Today.Date;
                int Limit = 31;
                TimeSpan d1 = NewTime.Subtract(OldTime);
                return Limit - d1.Days;
            }
            catch (Exception a)
            {
                // A missing or malformed activation time returns −80, which makes IsActive false.
                return -80;
            }
        }

    }
}
