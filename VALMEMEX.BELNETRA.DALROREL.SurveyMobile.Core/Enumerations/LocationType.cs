namespace VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core
{
    /// <summary>
    /// Kind of location, stored as LocationTypeId and sent by the service. Plant, equipment or
    /// fixtures is 9 (AddPlantFixtureViewModel, SelectBuildingViewModel); the heading targets 1,
    /// 10 and 12 (AddHeadingViewModel, RemoveHeadingViewModel) are the Building, Room and Site
    /// that location names are built from. Space is the locations context menu's name for a Room
    /// (the one type LocationCopyViewModel copies).
    /// </summary>
    public enum LocationType
    {
        Building = 1,
        Floor = 2,
        Office = 3,
        Ward = 4,
        Space = Room,
        Child = 6,
        PlantOrEquipmentOrFixtures = 9,
        Room = 10,
        Site = 12
    }
}
