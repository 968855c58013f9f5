/*
 * Shows a waiting message while the update check runs; it has no controls.
 */
namespace SUA.UpdateUI
{
    public class Update2 : Screen
    {
        public Update2() : base("Checking for updates", "Please wait while we look for new software for your phone.")
        {
            this.Name = "Update2";
        }
    }
}
