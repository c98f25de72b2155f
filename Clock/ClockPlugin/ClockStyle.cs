/*
 * Names the two clock styles a value can pick: digital or analog.
 */
namespace ClockPlugin
{
    public enum ClockStyle
    {
        Digital,
        Analog
    }
}
