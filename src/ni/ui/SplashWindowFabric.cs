using ni.game.based;

namespace ni.ui
{
    /// <summary>
    /// Makes the SplashWindow for the splash paths; the window is then loaded from its file.
    /// </summary>
    public class SplashWindowFabric : BaseObjectFabric<SplashWindow>
    {
        public SplashWindowFabric() : base(false, true) { }
    }
}
