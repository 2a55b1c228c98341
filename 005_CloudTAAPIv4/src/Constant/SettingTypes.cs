/*
 * Numbers setting value types 1 to 5; YesNo, Number, MultiSelection and SingleSelection alias 1 to
 * 4, and Timezone has no alias.
 */
namespace CloudTAAPIv4.Constant
{
    public enum SettingTypes
    {
        Boolean = 1,
        Integer = 2,
        Decimal = 3,
        String = 4,
        Timezone = 5,
        YesNo = Boolean, Number = Integer, MultiSelection = Decimal, SingleSelection = String
    }
}
