// Stand-in for Revit's API (Autodesk.Revit.DB): not Revit, only what the add-in calls.
using System.Collections.Generic;
using System.Linq;

namespace Autodesk.Revit.DB
{
    /// <summary>A model held in memory: its elements by id. Save writes it back to its file.</summary>
    public class Document
    {
        private readonly SortedDictionary<int, Element> m_Elements = new SortedDictionary<int, Element>();
        internal readonly Dictionary<int, Category> Categories = new Dictionary<int, Category>();

        public string Title { get; internal set; }

        public string PathName { get; internal set; }

        public bool IsLinked { get; internal set; }

        public ProjectInfo ProjectInformation
        {
            get { return m_Elements.Values.OfType<ProjectInfo>().FirstOrDefault(); }
        }

        internal IEnumerable<Element> Elements
        {
            get { return m_Elements.Values; }
        }

        public Element GetElement(ElementId id)
        {
            Element element;
            return id != null && m_Elements.TryGetValue(id.IntegerValue, out element) ? element : null;
        }

        /// <summary>Deletes the element and the elements hosted by it; gives the ids deleted.</summary>
        public ICollection<ElementId> Delete(ElementId elementId)
        {
            List<ElementId> deleted = new List<ElementId>();
            if (m_Elements.Remove(elementId.IntegerValue))
            {
                deleted.Add(elementId);
                foreach (Element hosted in m_Elements.Values.Where(e => e.Attribute("host") == elementId.ToString()).ToList())
                {
                    deleted.AddRange(Delete(hosted.Id));
                }
            }
            return deleted;
        }

        /// <summary>Writes the model back to the file it was opened from.</summary>
        public void Save()
        {
            ModelFile.Write(this, PathName);
        }

        /// <summary>Adds the element under the given id, or under the next free one.</summary>
        internal T AddElement<T>(T element, int id = 0) where T : Element
        {
            if (id == 0)
            {
                id = m_Elements.Count == 0 ? 1 : m_Elements.Keys.Max() + 1;
            }
            element.Id = new ElementId(id);
            element.Document = this;
            m_Elements[id] = element;
            return element;
        }

        /// <summary>The category with this id: declared by the model file, else built in.</summary>
        internal Category GetCategory(int id)
        {
            Category category;
            if (!Categories.TryGetValue(id, out category))
            {
                category = Category.BuiltIn(id);
                if (category != null)
                {
                    Categories[id] = category;
                }
            }
            return category;
        }
    }

    public enum TransactionStatus
    {
        Uninitialized = 0,
        Started = 1,
        RolledBack = 2,
        Committed = 3
    }

    /// <summary>Bookkeeping only: the stand-in applies every change at once.</summary>
    public class Transaction
    {
        public Transaction(Document document, string name)
        {
        }

        public TransactionStatus Start()
        {
            return TransactionStatus.Started;
        }

        public TransactionStatus Commit()
        {
            return TransactionStatus.Committed;
        }

        /// <summary>Changes are not undone: the stand-in keeps no undo record.</summary>
        public TransactionStatus RollBack()
        {
            return TransactionStatus.RolledBack;
        }
    }
}
