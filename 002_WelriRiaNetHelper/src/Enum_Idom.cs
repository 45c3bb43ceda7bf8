namespace WelriRia.NetHelper
{
    /// <summary>
    /// Values are implicit, so Phone is 0 through Unknown at 5; reordering or inserting members
    /// changes any persisted numbers.
    /// </summary>
    public enum Enum_Idom
    {

        //
        // Summary:
        //     Device uses a phone idiom for UI formatting, meaning smaller type and tighter
        //     formatting.
        Phone,
        //
        // Summary:
        //     Device uses a tablet idiom for UI formatting, meaning larger type and more spacious
        //     formatting.
        Tablet,
        //
        // Summary:
        //     Device uses a desktop idiom for UI formatting, relies heavily on pointer input
        //     such as a mouse.
        Desktop,
        //
        // Summary:
        //     Device is a TV, and the UI should be optimized for a "ten-foot" experience.
        TV,
        //
        // Summary:
        //     Device is a watch.
        Watch,
        //
        // Summary:
        //     Device idiom cannot be determined, returned if running on an unknown host .NET
        //     runtime.
        Unknown
    }
}
