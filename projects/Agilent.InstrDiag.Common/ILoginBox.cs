namespace Agilent.InstrDiag.Common
{
    public interface ILoginBox
    {
        /// <summary>
        ///   Set to True to enable the "Login" button in the login box.
        /// </summary>
        bool LoginButtonEnabled { set; }

        /// <summary>
        ///   Set to True to show the "Login" button in the login box.
        /// </summary>
        bool LoginButtonVisible { set; }

        /// <summary>
        /// Runs the login as if the user pressed the "Login" button.
        /// </summary>
        void PerformLogin();
    }
}
