// Sustituto (stub) del componente externo BrightIdeasSoftware.ObjectListView, que ningún registro
// de paquetes sirve aquí: una versión pequeña sobre un ListView normal con sólo los miembros que usa
// SourcePanel. Cada fila es un objeto; el texto de cada columna sale de su AspectName (propiedad o
// método sin parámetros) o de su AspectGetter; una columna CheckBoxes muestra el valor y un clic en
// ella lo cambia a través de AspectPutter.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Reflection;
using System.Windows.Forms;

namespace BrightIdeasSoftware
{
    public delegate object AspectGetterDelegate(object rowObject);
    public delegate void AspectPutterDelegate(object rowObject, object newValue);
    public delegate object ImageGetterDelegate(object rowObject);

    public class ObjectListView : ListView, ISupportInitialize
    {
        public enum CellEditActivateMode { None, SingleClick, DoubleClick, F2Only }

        private List<OLVColumn> allColumns = new List<OLVColumn>();
        private ArrayList objects = new ArrayList();

        public event EventHandler SelectionChanged;

        public List<OLVColumn> AllColumns
        {
            get { return allColumns; }
        }

        /// <summary>
        /// The stub stores CellEditActivation, ShowImagesOnSubItems, UseOverlays,
        /// UseSubItemCheckBoxes and CheckedAspectName without acting on them, unlike
        /// ObjectListView, which uses them to start cell editors, draw sub-item images and
        /// overlays, show sub-item checkboxes and tie row checkboxes to a property.
        /// </summary>
        public CellEditActivateMode CellEditActivation { get; set; }
        public string CheckedAspectName { get; set; }
        public bool ShowImagesOnSubItems { get; set; }
        public bool UseOverlays { get; set; }
        public bool UseSubItemCheckBoxes { get; set; }

        /// <summary>
        /// Se guarda sin pasar al ListView: las filas las pinta el propio ListView.
        /// </summary>
        public new bool OwnerDraw { get; set; }

        public IEnumerable Objects
        {
            get { return objects; }
            set { SetObjects(value); }
        }

        public object SelectedObject
        {
            get { return SelectedIndex < 0 ? null : objects[SelectedIndex]; }
        }

        public int SelectedIndex
        {
            get { return SelectedIndices.Count > 0 ? SelectedIndices[0] : -1; }
        }

        public void SetObjects(IEnumerable collection)
        {
            objects = new ArrayList();
            if (collection != null)
            {
                foreach (object row in collection)
                {
                    objects.Add(row);
                }
            }
            BeginUpdate();
            Items.Clear();
            foreach (object row in objects)
            {
                ListViewItem item = new ListViewItem();
                fillItem(item, row);
                Items.Add(item);
            }
            EndUpdate();
        }

        private void fillItem(ListViewItem item, object row)
        {
            item.SubItems.Clear();
            for (int i = 0; i < Columns.Count; i++)
            {
                string text = getText(Columns[i] as OLVColumn, row);
                if (i == 0)
                {
                    item.Text = text;
                }
                else
                {
                    item.SubItems.Add(text);
                }
            }
        }

        private static string getText(OLVColumn column, object row)
        {
            object value = (column == null ? null : column.GetValue(row));
            if (column != null && column.CheckBoxes)
            {
                // A checkbox column shows the text [X] or [ ] here, where ObjectListView draws a
                // checkbox image in the cell.
                return (true.Equals(value) ? "[X]" : "[ ]");
            }
            return (value == null ? "" : value.ToString());
        }

        protected override void OnSelectedIndexChanged(EventArgs e)
        {
            base.OnSelectedIndexChanged(e);
            if (SelectionChanged != null)
            {
                SelectionChanged(this, e);
            }
        }

        /// <summary>
        /// Un clic en la celda de una columna CheckBoxes editable cambia su valor.
        /// </summary>
        protected override void OnMouseClick(MouseEventArgs e)
        {
            base.OnMouseClick(e);
            ListViewHitTestInfo hit = HitTest(e.Location);
            if (hit.Item == null || hit.SubItem == null)
            {
                return;
            }
            OLVColumn column = Columns[hit.Item.SubItems.IndexOf(hit.SubItem)] as OLVColumn;
            if (column != null && column.CheckBoxes && column.IsEditable && column.AspectPutter != null)
            {
                object row = objects[hit.Item.Index];
                column.AspectPutter(row, !true.Equals(column.GetValue(row)));
                fillItem(hit.Item, row);
            }
        }

        public void BeginInit()
        {
        }

        public void EndInit()
        {
        }
    }

    public class OLVColumn : ColumnHeader
    {
        public OLVColumn()
        {
            IsEditable = true;
        }

        public string AspectName { get; set; }
        public bool IsEditable { get; set; }
        public bool CheckBoxes { get; set; }
        /// <summary>
        /// HeaderTextAlign, ImageAspectName, FillsFreeSpace and ImageGetter are only stored here,
        /// while ObjectListView uses them to align the header, draw cell images and stretch the
        /// column over free space.
        /// </summary>
        public HorizontalAlignment HeaderTextAlign { get; set; }
        public string ImageAspectName { get; set; }
        public bool FillsFreeSpace { get; set; }
        public ImageGetterDelegate ImageGetter { get; set; }
        public AspectGetterDelegate AspectGetter { get; set; }
        public AspectPutterDelegate AspectPutter { get; set; }

        /// <summary>
        /// El valor de la columna para una fila: su AspectGetter o, si no, la propiedad o el método
        /// sin parámetros que nombra AspectName.
        /// </summary>
        public object GetValue(object row)
        {
            if (AspectGetter != null)
            {
                return AspectGetter(row);
            }
            if (row == null || string.IsNullOrEmpty(AspectName))
            {
                return null;
            }
            // Only a single property or method name is looked up, whereas ObjectListView also
            // follows dotted names such as A.B through nested objects.
            PropertyInfo property = row.GetType().GetProperty(AspectName);
            if (property != null)
            {
                return property.GetValue(row, null);
            }
            MethodInfo method = row.GetType().GetMethod(AspectName, Type.EmptyTypes);
            return (method == null ? null : method.Invoke(row, null));
        }
    }

    public class TypedColumn<T> where T : class
    {
        public delegate object TypedAspectGetterDelegate(T rowObject);
        public delegate void TypedAspectPutterDelegate(T rowObject, object newValue);

        private OLVColumn column;

        public TypedColumn(OLVColumn column)
        {
            this.column = column;
        }

        public TypedAspectGetterDelegate AspectGetter
        {
            set { column.AspectGetter = delegate(object row) { return value((T)row); }; }
        }

        public TypedAspectPutterDelegate AspectPutter
        {
            set { column.AspectPutter = delegate(object row, object newValue) { value((T)row, newValue); }; }
        }
    }
}
