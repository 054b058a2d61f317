using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Xml.Linq;

namespace MeldeVik
{
    /// <summary>
    /// Állapotellenőrző.
    /// </summary>
    [DefaultProperty("Name")]
    [DefaultEvent("StatusChanged")]
    [DefaultBindingProperty("Name")]
    public class StatusChecker : Component
    {
        private IContainer components;

        /// <summary>
        /// Visszakeresi a keresett állapotjelzőt
        /// </summary>
        /// <param name="iName">Az állapotjelző neve</param>
        /// <returns>true, ha az item status tulajdonsága igazat ad vissza.</returns>
        public bool this[string iName]
        {
            get
            {
                // Both accessors throw StatusCheckerException for an unknown name. The setter
                // never adds a missing item.
                return GetStatus(iName);
            }
            set
            {
                Switch(iName, value);
            }
        }

        /// <summary>
        /// A StatusChecker azonosítója.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public string Name
        {
            get;
            set;
        }

        /// <summary>
        /// Used twice: as the status of items added without one, and as the combined Status while
        /// the list is empty. Changing it raises no event.
        /// </summary>
        [Browsable(true)]
        public bool DefaultStatus
        {
            get;
            set;
        }

        /// <summary>
        /// The last combined status that was reported. StatusChanged fires only when a recheck
        /// differs from it.
        /// </summary>
        private bool LastStatus
        {
            get;
            set;
        }

        /// <summary>
        /// Lekérdezi az összesített státuszt.
        /// Ha ez igaz, akkor az azt jelentené, hogy az összes többi igaz, ezzel szemben, ha ez hamis, akkor a többi vélhetően nem minden elem hamis.
        /// </summary>
        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool Status
        {
            get
            {
                return GetStatus();
            }
            set
            {
                // Setting the combined status switches every item one by one, so each changed item
                // raises its own ItemChanged. On an empty list nothing changes, and Status stays
                // DefaultStatus.
                Switch(value);
            }
        }

        /// <summary>
        /// Az XElement tulajdonsága. Ezt használja a rendszer a projektálni type olvasás / írásnál. 
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        [Browsable(false)]
        public XElement XElement
        {
            get { return GetXElement(); }
            // Loading appends to the items already held. It does not replace them.
            set { Set(value); }
        }

        /// <summary>
        /// A root neve a blokkhoz.
        /// </summary>
        public static readonly string XRoot = "StatusChecker";

        /// <summary>
        /// A név attribútum neve.
        /// </summary>
        public static readonly string XName = "Name";

        /// <summary>
        /// Item names are unique within this list. Add enforces this.
        /// </summary>
        private List<StatusItem> _Items = new List<StatusItem>();

        /// <summary>
        /// Létrehozza a StatusChecker példányt.
        /// </summary>
        public StatusChecker()
        {
            InitializeComponent();
            // Seeds the baseline while the list is still empty, so it equals DefaultStatus as it
            // stands now. A later change to DefaultStatus is noticed only at the next check.
            LastStatus = Status;
        }

        /// <summary>
        /// Felszabadítja a használt erőforrásokat.
        /// </summary>
        /// <param name="disposing">true, ha a felügyelt erőforrásokat is fel kell szabadítani.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            components = new Container();
        }

        #region Esemény implementáció

        /// <summary>
        /// Akkor hívódik meg, amikor új elem kerül a tárolóba. (Ilyenkor a StatusChanged is hívódik)
        /// </summary>
        public event EventHandler<StatusCheckerEventArgs> ItemAdded;

        /// <summary>
        /// Akkor hívódik meg, amikor egy elem törlődik a tárolóból. (Ilyenkor a StatusChanged is hívódik)
        /// </summary>
        public event EventHandler<StatusCheckerEventArgs> ItemDeleted;

        /// <summary>
        /// Akkor hívódik meg, amikor egy elem Status tulajdonsága megváltozik. (Ilyenkor a StatusChanged is hívódik)
        /// </summary>
        public event EventHandler<StatusCheckerEventArgs> ItemChanged;

        /// <summary>
        /// Akkor hívódik meg, amikor minden elem eltávolítódott a tárolóból. (Ilyenkor a StatusChanged is hívódik)
        /// </summary>
        public event EventHandler<EventArgs> AllItemsDeleted;

        /// <summary>
        /// Akkor hívódik meg, amikor a teljes Status tulajdonság megváltozik. (true / false).
        /// Fontos tudni, hogy kizárólag a státuszellenőrző objektum ezen tulajdonság megváltozásakor 
        /// hívódik meg ez a metódus, nem amikor hozzöáadnak vagy törölnek egy elemet, vagy az egyik elem megváltozik,
        /// de ennek hatására, a teljes objektum nem változik. (Tehát ha a teljes objektum státusza false volt és
        /// ez továbbra is false marad, nem rakható le az eseménykezelő.
        /// </summary>
        public event EventHandler<EventArgs> StatusChanged;

        #endregion

        #region Csak esemény metódus

        /// <summary>
        /// Ellenőrzi hogy megváltozott e a teljes objektum állapotaa.
        /// </summary>
        private void CheckStatusChanged()
        {
            // Status is recomputed over all items on every check.
            if (LastStatus != Status)
            {
                LastStatus = Status;
                OnStatusChanged();
            }
        }

        /// <summary>
        /// Meghívja az ItemAdded eseményt. 
        /// </summary>
        /// <param name="e">Az ItemAdded eseményhez tartozó argumentumok.</param>
        protected virtual void OnItemAdded(StatusItem e)
        {
            if (ItemAdded != null)
            {
                ItemAdded(this, new StatusCheckerEventArgs(e));
            }

            // The item event fires before the combined check, so its handlers already see the item
            // in the list but LastStatus not yet updated.
            CheckStatusChanged();
        }

        /// <summary>
        /// Meghívja az ItemDeleted eseményt.
        /// </summary>
        /// <param name="e">Az ItemDeleted eseményhez tartozó argumentumok</param>
        protected virtual void OnItemDeleted(StatusItem e)
        {
            if (ItemDeleted != null)
            {
                ItemDeleted(this, new StatusCheckerEventArgs(e));
            }

            CheckStatusChanged();
        }

        /// <summary>
        /// Meghívja az ItemChanged eseményt.
        /// </summary>
        /// <param name="e">Az ItemChanged eseményhez tartozó argumentumok</param>
        protected virtual void OnItemChanged(StatusItem e)
        {
            if (ItemChanged != null)
            {
                ItemChanged(this, new StatusCheckerEventArgs(e));
            }

            CheckStatusChanged();
        }

        /// <summary>
        /// Meghívja az AllItemsDeleted eseményt.
        /// </summary>        
        protected virtual void OnAllItemsDeleted()
        {
            if (AllItemsDeleted != null)
            {
                AllItemsDeleted(this, new EventArgs());
            }

            CheckStatusChanged();
        }

        /// <summary>
        /// Meghívja a StatusChanged eseményt.
        /// </summary>
        protected virtual void OnStatusChanged()
        {
            if (StatusChanged != null)
            {
                StatusChanged(this, new EventArgs());
            }
        }

        #endregion

        #region Új elem hozzáadása, törlése

        /// <summary>
        /// Létrehoz és hozzáad egy új StatusItem elemet.
        /// </summary>
        /// <param name="Name">Az elem neve, amellyel a későbbiekben azonosítható lesz.</param>
        /// <param name="Status">Az elem viselkedése / állapota.</param>
        public void Add(string Name, bool Status)
        {
            StatusItem e = new StatusItem(Name, Status);
            Add(e);
        }

        /// <summary>
        /// Létrehoz és hozzáad egy új StatusItem elemet.
        /// </summary>
        /// <param name="Name">Az elem neve, amellyel a későbbiekben azonosítható lesz.</param>        
        public void Add(string Name)
        {
            Add(Name, DefaultStatus);
        }

        /// <summary>
        /// Hozzáad egy már létrehozott StatusItem elemet.
        /// </summary>
        /// <param name="e">A tároló elem.</param>
        public void Add(StatusItem e)
        {
            if (e == null)
            {
                throw new Exception("Az elem nem lehet null.");
            }

            if (e.Name == null)
            {
                throw new StatusCheckerException("Az elem neve nem lehet null.", e);
            }

            if (e.Name == "")
            {
                throw new StatusCheckerException("Az elem neve nem lehet üres.", e);
            }

            // Names are compared with ==, which is ordinal and case-sensitive, so "A" and "a" are
            // two different items.
            if (IndexOf(e.Name) != -1)
            {
                throw new StatusCheckerException(string.Format("A[z] {0} nevü elem már szerepel a tárolóban.", e.Name));
            }

            _Items.Add(e);
            OnItemAdded(e);
        }

        /// <summary>
        /// Törli a megadott nevü itemet.
        /// </summary>
        /// <param name="Name">A keresett név</param>
        public void Delete(string Name)
        {
            // For an unknown name, IndexOf gives -1 and the list indexer throws
            // ArgumentOutOfRangeException. This happens before the named check in
            // Delete(StatusItem) is reached.
            Delete(_Items[IndexOf(Name)]);
        }

        /// <summary>
        /// Törli a megadott StatusItem elemet. A Name tulajdonság a kereső mező. Ha nem szerepel az elem a tárolóban, kivételt dob.
        /// </summary>
        /// <param name="e">A törlendő elem.</param>
        public void Delete(StatusItem e)
        {
            if (e.Name == null)
            {
                throw new StatusCheckerException("Az elem nem lehet null.", e);
            }

            if (IndexOf(e.Name) == -1)
            {
                throw new StatusCheckerException(string.Format("A[z] {0} nevü elem nem szerepel a tárolóban.", e.Name));
            }

            _Items.Remove(e);
            OnItemDeleted(e);

            // Removing the last item raises ItemDeleted and then AllItemsDeleted. The second
            // status check finds LastStatus already updated, so StatusChanged fires at most once.
            if (_Items.Count == 0)
            {
                OnAllItemsDeleted();
            }
        }

        /// <summary>
        /// Törli az összes tárolt elemet.
        /// </summary>
        public void DeleteAll()
        {
            // No ItemDeleted is raised per item. AllItemsDeleted is raised even if the list was
            // already empty.
            _Items.Clear();
            OnAllItemsDeleted();
        }

        #endregion

        #region Tárolási metódusok

        /// <summary>
        /// Visszaadja az adott nevü item indexét a listából. Ha az adott név nem szerepel a listában, visszatérési értéke -1.
        /// </summary>
        /// <param name="Name">A tartalmat kereső név</param>
        /// <returns>Az adott nevü elem indexe a listában.</returns>
        private int IndexOf(string Name)
        {
            for (int i = 0; i < _Items.Count; i++)
            {
                if (_Items[i].Name == Name) return i;
            }
            return -1;
        }

        /// <summary>
        /// Váltja a megadott item Status tulajdonságát.
        /// </summary>
        /// <param name="e">A kívánt StatusItem elem</param>
        /// <param name="NewStatus">Az új Status tulajdonság (true / false)</param>
        private void Switch(StatusItem e, bool NewStatus)
        {
            // Assigning the same status again raises no event.
            if (e.Status != NewStatus)
            {
                e.Status = NewStatus;
                OnItemChanged(e);
            }
        }

        /// <summary>
        /// Visszakeresi a keresett itemet és meghívja a másik Switch metódust.
        /// </summary>
        /// <param name="Name">A keresett név</param>
        /// <param name="NewStatus">Az új Status tulajdonság (true / false)</param>
        private void Switch(string Name, bool NewStatus)
        {
            int Index = IndexOf(Name);
            if (Index == -1)
            {
                throw new StatusCheckerException(string.Format("A[z] {0} nevü elem nem szerepel a tárolóban.", Name));
            }

            Switch(_Items[Index], NewStatus);
        }

        /// <summary>
        /// Végig vált minden elemet.
        /// </summary>
        /// <param name="Status">Az új Status tulajdonság (true / false)</param>
        private void Switch(bool Status)
        {
            // Handlers run inside this foreach. If one adds or deletes an item, the enumerator
            // throws InvalidOperationException.
            foreach (StatusItem x in _Items)
            {
                Switch(x, Status);
            }
        }

        /// <summary>
        /// Visszakeresi a keresett itemet és visszaadja a Status tulajdonságát.
        /// </summary>
        /// <param name="Name">A keresett név.</param>
        private bool GetStatus(string Name)
        {
            int Index = IndexOf(Name);
            if (Index == -1)
            {
                throw new StatusCheckerException(string.Format("A[z] {0} nevü elem nem szerepel a tárolóban.", Name));
            }
            return _Items[Index].Status;
        }

        /// <summary>
        /// Visszateti az összes tárolt StatusItem elem Status tulajdonságának logikai és kapcsolatát.
        /// Ha a tároló üres, akkor a DefaultStatus tulajdonság alapján tér vissza.
        /// </summary>
        /// <returns>Az összes tárolt elem Status tulajdonságának logikai és kapcsolata.</returns>
        private bool GetStatus()
        {
            // Empty list gives DefaultStatus. Items {a:true, b:false} give false, and {a:true}
            // gives true.
            if (_Items.Count < 1)
            {
                return DefaultStatus;
            }
            foreach (StatusItem x in _Items)
            {
                if (!x.Status) return false;
            }

            return true;
        }

        #endregion

        #region XElement set, get metódusok.

        /// <summary>
        /// Visszaadja az objektum Xml reprezentációját.
        /// </summary>
        private XElement GetXElement()
        {
            // Shape: a StatusChecker root with a Name child, followed by one element per item in
            // list order.
            XElement xw = new XElement(XRoot
                , new XElement(XName, Name)
                );
            foreach (StatusItem x in _Items)
            {
                xw.Add(x.XElement);
            }
            return xw;
        }

        /// <summary>
        /// Feltölti az objektumot, a bemenő xml alapján
        /// </summary>
        private void Set(XElement e)
        {
            // Only the local root name is compared, through its string form, so an element in a
            // namespace does not match.
            if (e.Name.ToString() != XRoot)
            {
                throw new Exception("Az XElement nem megfelelő formátumú.");
            }
            try
            {
                // A missing Name element makes Element return null. The resulting
                // NullReferenceException is swallowed, and the current Name is kept.
                Name = e.Element(XName).Value;
            }
            catch (NullReferenceException) { }
            StatusItem si;
            // Each item goes through Add, so events fire per item. A duplicate name throws partway
            // through, and the items added before it remain.
            foreach (XElement xw in e.Elements(StatusItem.XRoot))
            {
                si = new StatusItem(xw);
                Add(si);
            }
        }

        #endregion
    }
}
