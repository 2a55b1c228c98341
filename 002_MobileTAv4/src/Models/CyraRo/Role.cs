namespace MobileTAv4.Models.CyraRo
{
    /// <summary>
    /// ERP role ids, as held in ErpUser.AllRole.
    /// </summary>
    public enum Role
    {
        ERPAdmin = 1,
        EquipmentUnitAdmin = 2,
        AssetPerson = 3,
        DivisionDirector = 4,
        OrganizationDirector = 5,
        GeneralDirector = 6,
        UpdateCounter = 7
    }
}
