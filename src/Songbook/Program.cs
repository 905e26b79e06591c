/*
 * Entry point. Stamps Config with the program version, calls NativeMethods.setBackLightOn when
 * BlockHighlightOff is set, and runs MainForm until it closes. An exception escaping the form
 * calls setBackLightUnspecified and shows its message.
 */
using System;
using System.Windows.Forms;
using System.Xml.Serialization;

namespace SongBook
{
    static class Program
    {
        /// <summary>
        /// The main entry point for the application.
        /// </summary>
        [MTAThread]
        static void Main()
        {
            try
            {
                //-------------------------------
                //* 0.7.34 alpha
                //-------------------------------
                Config.Instance.ProgrammVersion = "0.7.34 alpha";
                Config.Instance.ProgrammDateTime = new DateTime(2010, 12, 8);

                if (Config.Instance.BlockHighlightOff)
                    //---- Блокировка выключения подсветки ---------
                    NativeMethods.setBackLightOn();

                Application.Run(new MainForm());
            }
            catch (Exception exc)
            {
                NativeMethods.setBackLightUnspecified();

                MessageBox.Show(exc.Message);
            }

            // Runs after both a normal exit and a caught exception, so settings are saved either
            // way.
            Config.Save();
        }
    }
}
