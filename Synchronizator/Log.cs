/*
 * Until the main window assigns Lista and Pasek, lines go only to the console and the progress
 * calls do nothing.
 */
using System;
using System.Windows.Forms;

namespace SynchronizatorECommerce2Ksiegowy
{
    /// <summary>
    /// The program's log: each line goes to the main window's list and to standard output, and the
    /// Status* calls drive the window's progress bar. The overloads with odswiez = true also
    /// repaint the window at once.
    /// </summary>
    public static class Log
    {
        public static ListBox Lista { get; set; }
        public static ProgressBar Pasek { get; set; }

        public static void Tip(string tekst)
        {
            Tip(tekst, false);
        }

        public static void Tip(string tekst, bool odswiez)
        {
            Console.WriteLine(tekst);
            if (Lista != null)
            {
                Lista.Items.Add(tekst);
                // Scrolls so the newest line is visible.
                Lista.TopIndex = Lista.Items.Count - 1;
            }
            // Application.DoEvents processes pending window messages, so the list repaints while a
            // long job keeps the UI thread busy.
            if (odswiez) Program.doEvents();
        }

        public static void Error(string tekst)
        {
            Error(tekst, null);
        }

        public static void Error(string tekst, Exception e)
        {
            Tip("BŁĄD: " + tekst);
            // The list shows only the message. The full exception, with its stack, goes to the
            // console only when setting Debug is on.
            if (e != null && Konfiguracja.Debug) Console.WriteLine(e);
        }

        public static void StatusMax(int max)
        {
            StatusMax(max, false);
        }

        public static void StatusMax(int max, bool odswiez)
        {
            // A negative count is raised to 0.
            if (Pasek != null) Pasek.Maximum = Math.Max(max, 0);
            if (odswiez) Program.doEvents();
        }

        public static void StatusPerformStep(int krok)
        {
            StatusPerformStep(krok, false);
        }

        public static void StatusPerformStep(int krok, bool odswiez)
        {
            // The step is clamped into the bar's range: with Maximum 100, a step of 150 shows 100,
            // and -3 shows Minimum.
            if (Pasek != null) Pasek.Value = Math.Max(Pasek.Minimum, Math.Min(krok, Pasek.Maximum));
            if (odswiez) Program.doEvents();
        }

        public static void StatusReset()
        {
            StatusReset(false);
        }

        public static void StatusReset(bool odswiez)
        {
            if (Pasek != null) Pasek.Value = 0;
            if (odswiez) Program.doEvents();
        }
    }
}
