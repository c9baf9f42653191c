/*
 * Gives every model object an integer ID, a name and a MyGuid identity, generated fresh by the
 * parameterless constructor or built from a string by the other; UID exposes that identity as
 * text, and GetGFCInputFile returns an empty string unless overridden.
 */
namespace Prilelia.Velo.BimDataModel
{
    public abstract class BimObject
    {
        private int _id;
        private string _name;
        private MyGuid _guid;

        public MyGuid Guid
        {
            get { return _guid; }
            set { _guid = value; }
        }

        public string UID
        {
            get { return _guid.ToString(); }
        }

        public int ID
        {
            get { return _id; }
            set { _id = value; }
        }

        public virtual string Name
        {
            get { return _name; }
            set { _name = value; }
        }

        protected BimObject()
        {
            _guid = MyGuid.NewGuid();
        }

        protected BimObject(string guid)
        {
            _guid = new MyGuid(guid);
        }

        public virtual string GetGFCInputFile()
        {
            return string.Empty;
        }
    }
}
