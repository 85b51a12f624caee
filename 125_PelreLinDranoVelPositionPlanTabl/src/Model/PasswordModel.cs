/*
 * Holds a password string. Setting it to null or empty raises ProjectModified with a
 * ProjectModifiedEventArgs built from true, while setting a non-empty value stores it without
 * raising anything.
 */
using PelreLin.DranoVel.Programming.Utility.EventArg;
using System;

namespace PelreLin.DranoVel.PositionPlanTable.Model
{
    public class PasswordModel
    {
        private string password = string.Empty;

        public string Password
        {
            get
            {
                return password;
            }
            set
            {
                password = value;
                if (string.IsNullOrEmpty(password))
                {
                    var eventModify = new ProjectModifiedEventArgs(true);
                    ProjectModified?.Invoke(this, eventModify);
                }

            }
        }

        public event EventHandler<ProjectModifiedEventArgs> ProjectModified;
    }
}
