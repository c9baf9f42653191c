/*
 * Pairs a name with an integer id. The default constructor marks an unset tag with "***" and
 * int.MinValue, and IsEquals requires both the name and the id to match.
 */
namespace R2GCommon
{
    public class FamilyTag
    {
        public FamilyTag()
        {
            Name = "***";
            Id = int.MinValue;
        }

        public FamilyTag(string name, int id = -1)
        {
            Id = id;
            Name = name;
        }

        public string Name { get; set; }

        public int Id { get; set; }

        public bool IsEquals(FamilyTag obj)
        {
            if (Name.CompareTo(obj.Name) == 0 && Id == obj.Id)
            {
                return true;
            }
            return false;
        }
    }
}
