/*
 * Picks a WPF data template for each item by looking up keyed resources from the container: the
 * string "Wait" gets "Wait", any other string gets "Normalstring", and any non-string item gets
 * "Normal".
 */
using System.Windows.Controls;
using System.Windows;

namespace WeatherPlugin
{
    public class MyDataTemplateSelector : DataTemplateSelector
    {
        public MyDataTemplateSelector()
        { }

        public override DataTemplate SelectTemplate(
                                         object item, DependencyObject container)
        {
            FrameworkElement element = container as FrameworkElement;
            if (element != null)
            {
                if (item is string)
                {
                    if ((item as string) == "Wait")
                        return element.FindResource("Wait") as DataTemplate;
                    else
                         return element.FindResource("Normalstring") as DataTemplate;
                }
                return element.FindResource("Normal") as DataTemplate;
            }
            // Containers that are not FrameworkElements cannot search resources, so null is
            // returned.
            return null;
        }
    }
}
