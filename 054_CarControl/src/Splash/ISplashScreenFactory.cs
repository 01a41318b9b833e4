namespace CarControl.Splash
{
    /// <summary>
    /// Фабрика, создающая сплэш-экран.
    /// </summary>
    public interface ISplashScreenFactory
    {
        ISplashScreen CreateSplashScreen();
    }
}
