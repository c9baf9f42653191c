/*
 * Holds the category, family and type names and integer ids for one element. Ids start at
 * int.MinValue and names at "", so fields that no branch fills stay recognisable.
 */
namespace R2GCommon
{
    public class FamilyData
    {
        public FamilyData()
        {
            CategoryName = "";
            CategoryId = int.MinValue;
            FamilyName = "";
            FamilyId = int.MinValue;
            SymbolName = "";
            SymbolId = int.MinValue;
        }
        public int CategoryId { get; set; }
        public string CategoryName { get; set; }
        public string FamilyName { get; set; }
        public int FamilyId { get; set; }
        public string SymbolName { get; set; }
        public int SymbolId { get; set; }
    }
}
