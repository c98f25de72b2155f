namespace Clock.Styles
{
    /// <summary>
    /// Interaction logic for Analog.xaml
    /// </summary>
    public partial class Analog
    {
        public Analog()
        {
            // Builds the face; the named hand transforms stay null until this runs.
            InitializeComponent();
        }
    }
}
