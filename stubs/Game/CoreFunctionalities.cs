// Plain stand-in for the game's bridge to the device's native dialogs, which are not here: a dialog
// is shown on the console and answered with the line read from standard input.
using System;

namespace DRAVATRO
{
    public class CoreFunctionalities : Singleton<CoreFunctionalities>
    {
        /// <summary>
        /// Answers true for the "yes" text or "y", false for anything else or no input.
        /// </summary>
        public void ShowRateThisAppDialog(string i_Title, string i_Text, string i_Yes, string i_No, Action<bool> i_Callback)
        {
            Console.WriteLine(i_Title + ": " + i_Text + " [" + i_Yes + "/" + i_No + "]");
            string answer = (Console.ReadLine() ?? string.Empty).Trim();
            i_Callback(answer.Equals(i_Yes, StringComparison.OrdinalIgnoreCase) || answer.Equals("y", StringComparison.OrdinalIgnoreCase));
        }
    }
}
