namespace WelteRex.CncWood.Service.CncDataFormat
{
    /// <summary>
    /// The kind of a part of an element as the WUP machines take it.
    /// </summary>
    public enum ComponentType
    {
        UNDEFINED,
        Invalid,
        BottomPlate,
        TopPlate,
        VerticalPlate,
        VerticalStud,
        HorizontalStud,
        VerticalBT,
        HorizontalBT,
        BT4,
        BT6,
        BTn,
        EBT,
        VerticalNailer,
        HorizontalNailer,
        VerticalSiding,
        HorizontalSiding,
        VerticalContraBrack,
        HorizontalContraBrack,
        Sheathing,
        Panel,
        CorePanel,
        ZN,
        Module,
        StructuralConnectionHanger
    }

    public static class ComponentTypeExtensions
    {
        public static bool IsNailer(this ComponentType type)
        {
            return type == ComponentType.VerticalNailer || type == ComponentType.HorizontalNailer;
        }

        public static bool IsSiding(this ComponentType type)
        {
            return type == ComponentType.VerticalSiding || type == ComponentType.HorizontalSiding;
        }
    }
}
