/*
 * Shows a splash image as soon as the application object is constructed, then holds startup for a
 * fixed pause.
 */
using System.Windows;

namespace listmaker.aoc.application
{
    /// <summary>
    /// Interaction logic for App.xaml
    /// </summary>
    public partial class App : Application
    {
        private readonly log4net.ILog log =
            log4net.LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);

        public App()
        {
            SplashScreen sc = new SplashScreen("\\images\\SpashScreen.png");
            sc.Show(true);
            // Blocks the constructor for 2500 ms. Show(true) lets WPF close the splash by itself
            // once the application has loaded.
            System.Threading.Thread.Sleep(2500);
        }
    }
}
