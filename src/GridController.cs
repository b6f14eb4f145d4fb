/*
 * Builds a list-style grid by cloning a hidden row template once per data row, filling each
 * clone's named child controls from a dictionary, and stacking the clones vertically inside a
 * scrollable group. BindTable destroys the current rows, calls AddNewRow for every table row and
 * then sizes the rows group. AddNewRow and UpdateRowBounds place each row by its rowIndex, and
 * Sort rewrites rowIndex to reorder rows on screen without changing the list order. Awake has to
 * run before any binding, because it resolves the named child controls and the template. The
 * public delegates report binding, new rows, clicks and index changes, and RowCompare supplies the
 * sort comparison.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// datagrid benzeri grid flashlarý oluþturmak için.
/// </summary>
public class GridController : MonoBehaviour {
    private JSTable _table = null;
    private List<GridRow> _rows;
    private BitGroup _control = null;
    private BitGroup _headerControl = null;
    private BitLabel _columnText = null;
    private BitScrollView _scrollControl = null;
    private BitGroup _rowsGroup = null;
    private BitGroup _rowTemplate = null;
    private BitSprite _loadingAnim = null;
    public Color rowColor;
    public int rowMargin;
    public bool disableAutoResize = false;

    public DataBindingEventHandler DataBinding;
    public NewRowAddedEventHandler NewRowAdded;
    public Bitverse.Unity.Gui.MouseClickEventHandler RowMouseClick;
    public RowIndexChangedEventHandler RowIndexChanged;
    public RowCompareEvent RowCompare;

    public BitControl control { get { return _control; } }
    public JSTable table { get { return _table; } }
    public List<GridRow> rows { get { return _rows; } }
    public float rowWidth { get { return _rowTemplate.Size.Width; } }
    public float rowHeight { get { return _rowTemplate.Size.Height; } }
    public string columnText { get { return _columnText.Text; } set { _columnText.Text = value; } }    
    public bool loadingAnim { get { return _loadingAnim.Visible; } set { _loadingAnim.Visible = value; } }    
    
    void Awake() {
        _rows = new List<GridRow>();
        _control = GetComponent<BitGroup>();
        _headerControl = _control.GetControlInChildren<BitGroup>("_headerControl");
        _loadingAnim = _control.GetControlInChildren<BitSprite>("_loadingAnim");
        _scrollControl = _control.GetControlInChildren<BitScrollView>("_scrollControl");
        _rowsGroup = _control.GetControlInChildren<BitGroup>("_rowsGroup");
        _rowTemplate = _control.GetControlInChildren<BitGroup>("_rowTemplate");
        // An exception from this lookup is swallowed, so a grid without a title label still
        // initializes, and _columnText stays null.
        try {
            _columnText = _control.GetControlInChildren<BitLabel>("_columnText");
        } catch { }
        // The template itself stays hidden and only its clones are shown, so it can be cloned any
        // number of times.
        _rowTemplate.Visible = false;
        loadingAnim = false;
    }

    void Start() {        
    }    

    public void SetTitleColor(Color c) { _columnText.SetColor(c); }

    /// <summary>
    /// JSTable sýnýfýndaki verileri grid üzerinde gösterir.
    /// </summary>
    /// <param name="Table"></param>
    public void BindTable(JSTable Table) {
        // Passing null clears the grid: the old rows are still destroyed, the loop below is
        // skipped and the rows group is resized for zero rows.
        _table = Table;
        //clear rows
        foreach (GridRow row in _rows) { Destroy(row.control.gameObject); }
        _rows.Clear();

        //bind new rows
        if (_table != null) {
            foreach (var r in _table.rows) {
                AddNewRow(r);
            }
        }
        // Resizing comes after all rows are added because the group height depends on the row
        // count.
        ResizeControls();
        loadingAnim = false;

        if (DataBinding != null) { DataBinding(this); }
    }

    /// <summary>
    /// Dictionary olarak bir satýr oluþturur.
    /// </summary>
    /// <param name="data"></param>
    public void AddNewRow(Dictionary<string, object> data) {
        GridRow row = new GridRow();
        // Each row is an independent clone of the template, parented under _rowsGroup and anchored
        // left, top and right.
        GameObject go = GameObject.Instantiate(_rowTemplate.gameObject);
        row.grid = this;
        row.items = new Dictionary<string, object>();
        row.control = go.GetComponent<BitGroup>();
        // New GUIDs for the clone and for every child control give each row IDs distinct from the
        // template and from the other rows.
        row.control.ID = Guid.NewGuid();
        row.control.Visible = true;
        // Storing the GridRow as the control's Data lets OnRowMouseClick pass the row, not the
        // control, to RowMouseClick.
        row.control.Data = row;        
        row.control.Parent = _rowsGroup;
        row.control.MouseClick += OnRowMouseClick;        
        // id is the row's position at creation, so the third row added gets 2. rowIndex starts
        // equal to it and only Sort changes it later.
        row.id = _rows.Count;
        row.rowIndex = row.id;
        row.control.Anchor = Bitverse.Unity.Gui.AnchorStyles.Left | Bitverse.Unity.Gui.AnchorStyles.Top | Bitverse.Unity.Gui.AnchorStyles.Right;
        List<BitControl> controls = new List<BitControl>();
        row.control.FindAllControls<BitControl>(controls);
        foreach (var c in controls) {
            c.ID = Guid.NewGuid();
        }
        
        // A key that names a child control sets that control by value type: a bool sets
        // visibility, a Color tints it, a Texture sets its image, and anything else becomes its
        // text. Keys with no matching child are kept in items. The "object" key is also stored as
        // row.data. Each entry runs in its own try, so a failing entry, such as a null value
        // hitting ToString, is skipped and the others are still applied.
        foreach (KeyValuePair<string, object> s in data) {
            try {
                if (s.Key == "object") { row.data = s.Value; }
                var c = row[s.Key];
                if (c == null) {
                    row.items[s.Key] = s.Value;
                    continue;
                }

                if (s.Value is bool) { c.Visible = (bool)s.Value; }
                else if (s.Value is Color) { c.SetColor((Color)s.Value); }
                else if (s.Value is Texture) { c.Image = s.Value as Texture; }
                else { c.Text = s.Value.ToString(); }
            } catch {
            }
        }

        _rows.Add(row);
        UpdateRowBounds(row);

        if (NewRowAdded != null) { NewRowAdded(this, row); }
    }

    /// <summary>
    /// y is (rowHeight + rowMargin) * rowIndex, so height 30, margin 2 and index 3 give y 96, while
    /// x is kept. Striping happens only when rowColor has a non-zero alpha: even indices get
    /// rowColor and odd ones the template color.
    /// </summary>
    private void UpdateRowBounds(GridRow row) {
        row.control.Size = new Bitverse.Unity.Gui.Size(rowWidth, rowHeight);
        row.control.Location = new Bitverse.Unity.Gui.Point(row.control.Location.X, (rowHeight + rowMargin) * row.rowIndex);
        if (rowColor.a != 0) {
            row.control.SetColor(row.rowIndex % 2 == 0 ? rowColor : _rowTemplate.Color);
        }
    }

    private void OnRowMouseClick(object sender, Bitverse.Unity.Gui.MouseEventArgs e) {
        if (RowMouseClick != null) { RowMouseClick((sender as BitControl).Data, e); }
    }

    private void ResizeControls() {
        if (disableAutoResize) { return; }
        float width = _scrollControl.Size.Width;
        // With 10 rows of height 30 and margin 2, rowsheight is 320. In a 300-high view the width
        // shrinks by 16. In a 400-high view the height becomes 399. Exactly equal leaves both
        // values as they are.
        float rowsheight = (_rows.Count * (rowHeight + rowMargin));
        if (rowsheight > _scrollControl.Size.Height) {  //panel için yer açýlacak
            width = width - 16;
        } else if (rowsheight < _scrollControl.Size.Height) {
            rowsheight = _scrollControl.Size.Height - 1;
        }
        _rowsGroup.Size = new Bitverse.Unity.Gui.Size(width, rowsheight);
    }

    /// <summary>
    /// Re-applies sizing, positions and striping to every existing row, for example after rowMargin
    /// or rowColor change.
    /// </summary>
    public void Refresh() {
        ResizeControls();
        foreach (GridRow row in _rows) {
            UpdateRowBounds(row);
        }
    }

    /// <summary>
    /// Each row's new index is the number of rows that belong before it. In asc mode that is rows
    /// where RowCompare returns -1, in desc mode rows where it returns 1, and on a tie (0) rows
    /// earlier in the list. Only the exact values -1, 0 and 1 count. Example for desc with values
    /// 5, 3, 5: row 0 gets 0, row 1 gets 2, and row 2 gets 1 from the tie with row 0. Without
    /// RowCompare nothing happens.
    /// </summary>
    public void Sort(string key = "", SortType sort = SortType.desc) {
        if (RowCompare == null) { return; }
        for (int i = 0; i < rows.Count; i++) {
            int rowIndex = 0;
            for (int j = 0; j < rows.Count; j++) {
                if (j == i) { continue; }
                int ret = RowCompare(key, rows[j], rows[i]);
                if (ret == 0 && i > j) {
                    rowIndex++;
                } else if (sort == SortType.asc && ret == -1) {
                    rowIndex++;
                } else if (sort == SortType.desc && ret == 1) {
                    rowIndex++;
                }
            }
            rows[i].rowIndex = rowIndex;
            UpdateRowBounds(rows[i]);
            if (RowIndexChanged != null) { RowIndexChanged(this, rows[i]); }
        }
    }
}

/// <summary>
/// Wraps one cloned row. The indexer and the typed getters look up a child control by name. The
/// getters convert its Text with Convert, so text that does not parse raises Convert's exception to
/// the caller.
/// </summary>
public class GridRow {
    public int id;
    public int rowIndex;
    public object data;
    public BitGroup control;
    public GridController grid;
    public Dictionary<string, object> items;

    public BitControl this[string key] {
        get { return control.GetControlInChildren<BitControl>(key); }
    }

    public string value(string key) { return control.GetControlInChildren<BitControl>(key).Text; }
    public bool boolValue(string key) { return Convert.ToBoolean(control.GetControlInChildren<BitControl>(key).Text); }
    public byte byteValue(string key) { return Convert.ToByte(control.GetControlInChildren<BitControl>(key).Text); }
    public int intValue(string key) { return Convert.ToInt32(control.GetControlInChildren<BitControl>(key).Text); }
    public float floatValue(string key) { return Convert.ToSingle(control.GetControlInChildren<BitControl>(key).Text); }

    public BitControl[] GetControls() {
        return control.GetComponentsInChildren<BitControl>();
    }

}
