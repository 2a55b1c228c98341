namespace MobileTAv4.Models.CyraRo
{
    /// <summary>
    /// ERP role ids, as held in ErpUser.AllRole.
    /// </summary>
    public enum Role
    {
        ERPAdmin = 1,
        EquipmentUnitAdmin = 5,
        AssetPerson = 8,
        DivisionDirector = 9,
        OrganizationDirector = 10,
        GeneralDirector = 100,
        UpdateCounter = 20
    }
}
