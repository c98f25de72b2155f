namespace Clock.Styles
{
    /// <summary>
    /// Interaction logic for Digital.xaml
    /// </summary>
    public partial class Digital
    {
        public Digital(string TimeFormat)
        {
            InitializeComponent();
            clock.TimeFormat = TimeFormat;
        }
    }

    /// <summary>
    /// Interaction logic for DigitalWithDate.xaml
    /// </summary>
    public partial class DigitalWithDate
    {
        public DigitalWithDate(string TimeFormat, string DateFormat)
        {
            InitializeComponent();
            clock.TimeFormat = TimeFormat;
            clock.DateFormat = DateFormat;
        }
    }
}
