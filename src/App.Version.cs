namespace VallaTo;

// La versión del launcher, aparte de App.xaml.cs para que las pruebas la compilen sin WPF.
public partial class App
{
    /// <summary>La versión del ensamblado (la del proyecto).</summary>
    public static Version Version { get; } = typeof(App).Assembly.GetName().Version ?? new Version(1, 0, 0, 0);
}
