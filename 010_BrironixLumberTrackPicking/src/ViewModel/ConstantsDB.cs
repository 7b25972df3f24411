namespace Brironix.LumberTrack.Picking.ViewModel
{
    // Names of the batch database and the TagCategories table and columns the batch view models query.
    public static class ConstantsDB
    {
        public const string TABLE_PICKING = App.LOCAL_DATABASE_NAME;
        public const string TABLETAGCATEGORIES = "TagCategories";
        public const string TABLETAGCATEGORIES_PROTYPE = "ProType";
        public const string TABLETAGCATEGORIES_SCANTIME = "ScanTime";
    }
}
