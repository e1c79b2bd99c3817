namespace RetOscilloscope
{
    public partial class App : DranoVan.Windows.SplashApplication {
    }
}
