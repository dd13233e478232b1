/*
 * Shows a modal picker for one speaker preset from a database file, filtered by target devices,
 * company, category, type, application flags and two version checkboxes. The constructors store
 * the inputs, build the designer controls and apply localized text from dict. The Load handler
 * creates both grids, opens the database into the shared db field and fills the filter controls.
 * Every filter change calls setListBoxSpeakerPresets, which queries db and refills speakerList,
 * and row selection updates the status label. On close, the selected row's speaker object is
 * copied into the speaker field that the Speaker property returns.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Calderix;
using static Calderix.SpeakerDatabase;
using Calderix.GUI;

namespace Calderix.GUI
{
  internal class SpeakerDatabaseForm : Form
  {
    /// <summary>
    /// Double buffering reduces flicker when the grid is cleared and refilled on every filter
    /// change.
    /// </summary>
    internal class SpeakerPresetGrid : DataGridView
    {
      public SpeakerPresetGrid()
      {
        DoubleBuffered = true;
      }
    }

    /// <summary>
    /// Gives every localized string in the dialog by numeric key, including the "all" filter
    /// entries and the empty-status text.
    /// </summary>
    private Dict dict;

    /// <summary>
    /// Null until Load runs, and it stays null if opening the file throws; setListBoxSpeakerPresets
    /// checks for null before querying.
    /// </summary>
    private SpeakerDatabase db;
    /// <summary>
    /// The file is opened only in the Load handler, not in the constructor. A bad path therefore
    /// shows a message box when the dialog opens instead of throwing to the caller.
    /// </summary>
    private string filename;
    /// <summary>
    /// Device filter passed to GetSpeaker and GetCompanyList.
    /// </summary>
    private List<ushort> targetDeviceList;

    /// <summary>
    /// Wraps the single device in a new list so both constructors feed the same list-based filter.
    /// </summary>
    public SpeakerDatabaseForm(string filename, ushort targetDevice, Dict dict)
    {
      this.dict = dict;

      targetDeviceList = new List<ushort>();
      targetDeviceList.Add(targetDevice);
      this.filename = filename;

      // Must run before setText, because setText writes to controls that InitializeComponent
      // creates.
      InitializeComponent();
      setText();
    }

    public SpeakerDatabaseForm(string filename, List<ushort> targetDeviceList, Dict dict)
    {
      this.dict = dict;

      // The list is stored by reference, so later changes the caller makes to it also change the
      // device filter.
      this.targetDeviceList = targetDeviceList;
      this.filename = filename;

      InitializeComponent();
      setText();
    }

    /// <summary>
    /// Replaces the designer's default texts with dictionary strings; key 147 is also the status
    /// text used when no speaker is shown.
    /// </summary>
    private void setText()
    {
      Text = dict.Get(138);
      buttonOk.Text = dict.Get(86);
      buttonCancel.Text = dict.Get(87);
      tabPageApplication.Text = dict.Get(139);
      tabPageOther.Text = dict.Get(140);
      labelCompany.Text = dict.Get(142);
      labelCategory.Text = dict.Get(143);
      labelType.Text = dict.Get(144);
      checkBoxObsolete.Text = dict.Get(145);
      checkBoxOldVersions.Text = dict.Get(146);
      toolStripStatusLabelSpeaker.Text = dict.Get(147);
    }

    /// <summary>
    /// Any exception from opening the database is reported and turned into db = null. The list
    /// refresh still runs afterwards and then only clears the rows.
    /// </summary>
    private void initSpeakerList()
    {
      try
      {
        db = new SpeakerDatabase(filename);
      }
      catch (Exception ex)
      {
        MessageBox.Show(ex.Message);
        db = null;
      }
      setListBoxSpeakerPresets();
    }

    /// <summary>
    /// Rebuilds the speaker rows from scratch on each call, reading every filter control's current
    /// state.
    /// </summary>
    private void setListBoxSpeakerPresets()
    {
      // Rows are cleared before the null check, so a missing database always leaves an empty grid.
      speakerList.Rows.Clear();
      if (db != null)
      {
        var company = getValue(comboBoxCompany);
        var application = getValueBitFlags();
        var type = getValue(comboBoxType);
        var category = getValue(comboBoxCategory);
        // The features filter is always 0 here.
        var features = 0;

        // Column 0 holds the speaker object itself, so setStatus and FormClosing can read it back
        // from the cell Value.
        foreach (var s in db.GetSpeaker(targetDeviceList, company, application, type, category, features,
                   checkBoxOldVersions.Checked, checkBoxObsolete.Checked))
          speakerList.Rows.Add(s, s.Version);

        // When rows exist, the status text is left for speakerList_SelectionChanged to set. It is
        // reset only when the list is empty.
        if (speakerList.Rows.Count > 0)
          buttonOk.Enabled = true;
        else
        {
          // With no row there is nothing for FormClosing to read, so the OK button is turned off.
          buttonOk.Enabled = false;
          toolStripStatusLabelSpeaker.Text = dict.Get(147);
        }

        // Sorting after filling orders rows by the first column, whatever order GetSpeaker
        // returns.
        speakerList.Sort(speakerList.Columns[0], ListSortDirection.Ascending);
      }
    }


    /// <summary>
    /// A missing selection returns 0, the same value as the "all" tag that initComboBox adds.
    /// </summary>
    private int getValue(ComboBox comboBox)
    {
      if (comboBox.SelectedItem == null)
        return 0;
      return ((CalderixSpeakerTag)comboBox.SelectedItem).Value;
    }

    /// <summary>
    /// Returns the tag values of the selected list box items in selection order; no selection gives
    /// an empty list.
    /// </summary>
    private List<int> getValueList(ListBox listBox)
    {
      var value = new List<int>();
      foreach (var item in listBox.SelectedItems)
      {
        var tag = item as CalderixSpeakerTag;
        value.Add(tag.Value);
      }
      return value;
    }

    /// <summary>
    /// Sums the tag values of the selected application cells. The values are added, not ORed, so
    /// they act as flags only if each tag holds its own bit. Example: tags 1 and 4 give 5. The
    /// "all" row has value 0 and adds nothing, and no selection also gives 0.
    /// </summary>
    private int getValueBitFlags()
    {
      var value = 0;
      foreach (var item in applicationList.SelectedCells)
      {
        // Cells whose value is not a CalderixSpeakerTag are skipped.
        if (((DataGridViewTextBoxCell)item).Value is CalderixSpeakerTag tag)
          value += tag.Value;
      }
      return value;
    }

    private void SpeakerDatabase_Load(object sender, EventArgs e)
    {
      // speakerList and applicationList must exist, with their columns, before initSpeakerList,
      // because it fills speakerList. The type is SpeakerPresetGrid because DoubleBuffered is
      // protected and can only be set from a subclass.
      speakerList = new SpeakerPresetGrid();
      // Places the grid in the right panel of splitContainerControl, which InitializeComponent
      // leaves empty.
      speakerList.Parent = splitContainerControl.Panel2;
      initGridSpeakerList();
      initColumnsSpeakerList();

      applicationList = new SpeakerPresetGrid();
      applicationList.Parent = tabPageApplication;
      initGridApplication();
      initColumnsApplication();

      initSpeakerList();
      // If the database failed to load, the filters stay empty and the panel is disabled. The
      // speaker list then stays empty, and Speaker stays null.
      if (db == null)
      {
        // The OK and Cancel buttons sit inside this container too, so they are disabled with it.
        splitContainerMain.Enabled = false;
        return;
      }
      // Each initComboBox sets SelectedItem, which raises SelectedIndexChanged and rebuilds the
      // speaker list, so the list is refreshed once per filter filled.
      initComboBox(comboBoxCompany, db.GetCompanyList(targetDeviceList));
      // Only the company list is narrowed by the device list; the category, application and type
      // lists are not.
      initComboBox(comboBoxCategory, db.GetCategoryList());
      initListBox(db.GetApplicationList());
      initComboBox(comboBoxType, db.GetTypeList());
    }

    /// <summary>
    /// Builds two columns, the speaker object and its version. Fill weights 80 and 20 split the
    /// width four to one. Handlers are wired here because the grid is created at run time, not by
    /// the designer.
    /// </summary>
    private void initColumnsSpeakerList()
    {
      var displayNameColumn = new DataGridViewTextBoxColumn();
      var versionColumn = new DataGridViewTextBoxColumn();

      displayNameColumn.HeaderText = dict.Get(148);
      displayNameColumn.FillWeight = 80;
      displayNameColumn.MinimumWidth = 80;

      versionColumn.HeaderText = "V.";
      versionColumn.FillWeight = 20;
      versionColumn.MinimumWidth = 20;

      var columns = new DataGridViewColumn[] { displayNameColumn, versionColumn };
      foreach (var column in columns)
      {
        column.ReadOnly = true;
        column.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
        column.DefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleLeft;
      }
      speakerList.Columns.AddRange(columns);
      speakerList.CellDoubleClick += speakerList_CellDoubleClick;
      speakerList.SelectionChanged += speakerList_SelectionChanged;
    }

    /// <summary>
    /// One column holds the application tags; each row's cell value is read back by
    /// getValueBitFlags.
    /// </summary>
    private void initColumnsApplication()
    {
      var applicationColumn = new DataGridViewTextBoxColumn();
      // This header is never shown, because initGridApplication hides column headers.
      applicationColumn.HeaderText = "Speaker presets";
      applicationColumn.FillWeight = 100;
      applicationColumn.MinimumWidth = 80;

      var columns = new DataGridViewColumn[] { applicationColumn };
      foreach (var column in columns)
      {
        column.ReadOnly = true;
        column.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
        column.DefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleLeft;
      }
      applicationList.Columns.AddRange(columns);
      applicationList.SelectionChanged += applicationList_SelectionChanged;
    }

    /// <summary>
    /// Any change in application selection refilters the speaker list.
    /// </summary>
    private void applicationList_SelectionChanged(object sender, EventArgs e)
    {
      setListBoxSpeakerPresets();
    }

    private void initGridSpeakerList()
    {
      speakerList.AutoSize = true;
      speakerList.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill;
      speakerList.AutoSizeRowsMode = DataGridViewAutoSizeRowsMode.None;
      speakerList.CellBorderStyle = DataGridViewCellBorderStyle.Single;
      speakerList.Dock = DockStyle.Fill;

      speakerList.AllowDrop = false;
      speakerList.AllowUserToAddRows = false;
      speakerList.AllowUserToDeleteRows = false;
      speakerList.BackgroundColor = SystemColors.Window;
      speakerList.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
      // Single full-row selection makes SelectedRows[0] the one chosen speaker in setStatus and
      // FormClosing.
      speakerList.MultiSelect = false;

      speakerList.AllowUserToOrderColumns = false;
      speakerList.RowHeadersVisible = false;
      speakerList.AllowUserToResizeRows = false;
      speakerList.AllowUserToResizeColumns = false;
      speakerList.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.DisableResizing;
      speakerList.ColumnHeadersDefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleCenter;
      speakerList.RowHeadersWidthSizeMode = DataGridViewRowHeadersWidthSizeMode.AutoSizeToDisplayedHeaders;
    }

    private void initGridApplication()
    {
      applicationList.AutoSize = true;
      applicationList.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill;
      applicationList.AutoSizeRowsMode = DataGridViewAutoSizeRowsMode.None;
      applicationList.CellBorderStyle = DataGridViewCellBorderStyle.Single;
      applicationList.Dock = DockStyle.Fill;

      applicationList.AllowDrop = false;
      applicationList.AllowUserToAddRows = false;
      applicationList.AllowUserToDeleteRows = false;
      applicationList.BackgroundColor = SystemColors.Window;
      applicationList.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
      // Several application rows may be selected at once, and getValueBitFlags sums their values
      // into one filter.
      applicationList.MultiSelect = true;

      applicationList.AllowUserToOrderColumns = false;
      applicationList.RowHeadersVisible = false;
      applicationList.AllowUserToResizeRows = false;
      applicationList.AllowUserToResizeColumns = false;
      applicationList.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.DisableResizing;
      applicationList.ColumnHeadersDefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleCenter;
      applicationList.ColumnHeadersVisible = false;
      applicationList.RowHeadersWidthSizeMode = DataGridViewRowHeadersWidthSizeMode.AutoSizeToDisplayedHeaders;
    }

    private void initComboBox(ComboBox comboBox, List<CalderixSpeakerTag> list)
    {
      // The "all" entry has value 0. It is selected by reference after sorting, so it stays the
      // default wherever it sorts to.
      var allTag = new CalderixSpeakerTag(0, dict.Get(141));
      comboBox.Items.Add(allTag);
      foreach (var item in list)
        comboBox.Items.Add(item);
      // Sorting is turned on after all items are added, so the "all" entry is sorted together with
      // the others.
      comboBox.Sorted = true;
      comboBox.SelectedItem = allTag;
    }

    /// <summary>
    /// Unlike initComboBox, the rows are not sorted: the "all" row comes first, then the list in
    /// its given order.
    /// </summary>
    private void initListBox(List<CalderixSpeakerTag> list)
    {
      // The row with value 0 contributes nothing to getValueBitFlags.
      var allTag = new CalderixSpeakerTag(0, dict.Get(141));
      applicationList.Rows.Add(allTag);
      foreach (var item in list)
        applicationList.Rows.Add(item);
    }

    /// <summary>
    /// A double-click accepts the dialog like OK. The chosen speaker is captured in FormClosing.
    /// </summary>
    private void speakerList_CellDoubleClick(object sender, DataGridViewCellEventArgs e)
    {
      // Setting DialogResult on a modal form closes it; Close also raises FormClosing, where the
      // selection is captured.
      DialogResult = DialogResult.OK;
      Close();
    }

    private void speakerList_SelectionChanged(object sender, EventArgs e)
    {
      setStatus();
    }

    /// <summary>
    /// An empty selection leaves the status text unchanged.
    /// </summary>
    private void setStatus()
    {
      if (speakerList.SelectedRows.Count > 0)
      {
        // The cast gives null if column 0 holds anything other than a speaker object.
        var s = speakerList.SelectedRows[0].Cells[0].Value as CalderixSpeakerData;
        if (s != null)
          toolStripStatusLabelSpeaker.Text = string.Format("{0} (Version {1})", s.Name, s.Version);
        else
          toolStripStatusLabelSpeaker.Text = dict.Get(147);
      }
    }

    /// <summary>
    /// Shared by the three combo boxes and the two checkboxes, as wired in InitializeComponent.
    /// </summary>
    private void otherFilter_SelectedIndexChanged(object sender, EventArgs e)
    {
      setListBoxSpeakerPresets();
    }

    /// <summary>
    /// This runs on every close, including Cancel. Speaker may therefore be set even when the
    /// result is not OK, so callers must check DialogResult first.
    /// </summary>
    private void SpeakerDatabase_FormClosing(object sender, FormClosingEventArgs e)
    {
      // With no selected row, speaker keeps its earlier value, which is null on first use.
      if (speakerList.SelectedRows.Count > 0)
        speaker = speakerList.SelectedRows[0].Cells[0].Value as CalderixSpeakerData;
    }

    /// <summary>
    /// Written only in FormClosing.
    /// </summary>
    private CalderixSpeakerData speaker;

    /// <summary>
    /// Meant to be read after ShowDialog returns, together with DialogResult.
    /// </summary>
    public CalderixSpeakerData Speaker
    {
      get { return speaker; }
    }

    #region Windows Form Designer generated code

    /// <summary>
    /// InitializeComponent never assigns this, so Dispose only calls base.Dispose.
    /// </summary>
    private IContainer components = null;
    private Label labelCategory;
    private Label labelType;
    private Label labelCompany;
    private SplitContainer splitContainerMain;
    private SplitContainer splitContainerControl;
    private TabControl tabControlFilter;
    private TabPage tabPageApplication;
    private TabPage tabPageOther;
    /// <summary>
    /// InitializeComponent does not create this grid; Load assigns a SpeakerPresetGrid, so it is
    /// null before Load.
    /// </summary>
    private DataGridView speakerList;
    private CheckBox checkBoxOldVersions;
    private ComboBox comboBoxType;
    private ComboBox comboBoxCategory;
    private ComboBox comboBoxCompany;
    private Button buttonCancel;
    private Button buttonOk;
    private CheckBox checkBoxObsolete;
    private Label toolStripStatusLabelSpeaker;
    /// <summary>
    /// Also created in Load, as a SpeakerPresetGrid, and placed on tabPageApplication.
    /// </summary>
    private DataGridView applicationList;

    protected override void Dispose(bool disposing)
    {
      if (disposing && (components != null))
        components.Dispose();
      base.Dispose(disposing);
    }

    /// <summary>
    /// Builds the fixed layout: filter tabs on the left, an empty right panel for speakerList, and
    /// buttons with the status label at the bottom. It also wires the five filter events, Load and
    /// FormClosing.
    /// </summary>
    private void InitializeComponent()
    {
      labelType = new Label();
      labelCompany = new Label();
      labelCategory = new Label();
      splitContainerMain = new SplitContainer();
      splitContainerControl = new SplitContainer();
      tabControlFilter = new TabControl();
      tabPageApplication = new TabPage();
      tabPageOther = new TabPage();
      checkBoxObsolete = new CheckBox();
      comboBoxType = new ComboBox();
      comboBoxCategory = new ComboBox();
      comboBoxCompany = new ComboBox();
      checkBoxOldVersions = new CheckBox();
      buttonCancel = new Button();
      buttonOk = new Button();
      toolStripStatusLabelSpeaker = new Label();
      ((System.ComponentModel.ISupportInitialize)splitContainerMain).BeginInit();
      splitContainerMain.Panel1.SuspendLayout();
      splitContainerMain.Panel2.SuspendLayout();
      splitContainerMain.SuspendLayout();
      ((System.ComponentModel.ISupportInitialize)splitContainerControl).BeginInit();
      splitContainerControl.Panel1.SuspendLayout();
      splitContainerControl.SuspendLayout();
      tabControlFilter.SuspendLayout();
      tabPageOther.SuspendLayout();
      SuspendLayout();
      // 
      // labelType
      // 
      labelType.AutoSize = true;
      labelType.Location = new Point(3, 89);
      labelType.Name = "labelType";
      labelType.Size = new Size(31, 13);
      labelType.TabIndex = 3;
      labelType.Text = "Type";
      // 
      // labelCompany
      // 
      labelCompany.AutoSize = true;
      labelCompany.Location = new Point(3, 6);
      labelCompany.Name = "labelCompany";
      labelCompany.Size = new Size(51, 13);
      labelCompany.TabIndex = 0;
      labelCompany.Text = "Company";
      // 
      // labelCategory
      // 
      labelCategory.AutoSize = true;
      labelCategory.Location = new Point(3, 49);
      labelCategory.Name = "labelCategory";
      labelCategory.Size = new Size(49, 13);
      labelCategory.TabIndex = 1;
      labelCategory.Text = "Category";
      // 
      // splitContainerMain
      // 
      splitContainerMain.BorderStyle = BorderStyle.FixedSingle;
      splitContainerMain.Dock = DockStyle.Fill;
      splitContainerMain.FixedPanel = FixedPanel.Panel2;
      splitContainerMain.Location = new Point(0, 0);
      splitContainerMain.Name = "splitContainerMain";
      splitContainerMain.Orientation = Orientation.Horizontal;
      // 
      // splitContainerMain.Panel1
      // 
      splitContainerMain.Panel1.Controls.Add(splitContainerControl);
      // 
      // splitContainerMain.Panel2
      // 
      splitContainerMain.Panel2.Controls.Add(toolStripStatusLabelSpeaker);
      splitContainerMain.Panel2.Controls.Add(buttonCancel);
      splitContainerMain.Panel2.Controls.Add(buttonOk);
      splitContainerMain.Size = new Size(468, 477);
      splitContainerMain.SplitterDistance = 421;
      splitContainerMain.TabIndex = 2;
      // 
      // splitContainerControl
      // 
      splitContainerControl.BorderStyle = BorderStyle.FixedSingle;
      splitContainerControl.Dock = DockStyle.Fill;
      splitContainerControl.Location = new Point(0, 0);
      splitContainerControl.Name = "splitContainerControl";
      // 
      // splitContainerControl.Panel1
      // 
      splitContainerControl.Panel1.Controls.Add(tabControlFilter);
      splitContainerControl.Size = new Size(468, 421);
      splitContainerControl.SplitterDistance = 216;
      splitContainerControl.TabIndex = 0;
      // 
      // tabControlFilter
      // 
      tabControlFilter.Controls.Add(tabPageApplication);
      tabControlFilter.Controls.Add(tabPageOther);
      tabControlFilter.Dock = DockStyle.Fill;
      tabControlFilter.Location = new Point(0, 0);
      tabControlFilter.Name = "tabControlFilter";
      tabControlFilter.SelectedIndex = 0;
      tabControlFilter.Size = new Size(214, 419);
      tabControlFilter.TabIndex = 0;
      // 
      // tabPageApplication
      // 
      tabPageApplication.Location = new Point(4, 22);
      tabPageApplication.Name = "tabPageApplication";
      tabPageApplication.Padding = new Padding(3);
      tabPageApplication.Size = new Size(206, 393);
      tabPageApplication.TabIndex = 0;
      tabPageApplication.Text = "Application";
      tabPageApplication.UseVisualStyleBackColor = true;
      // 
      // tabPageOther
      // 
      tabPageOther.Controls.Add(checkBoxObsolete);
      tabPageOther.Controls.Add(comboBoxType);
      tabPageOther.Controls.Add(comboBoxCategory);
      tabPageOther.Controls.Add(comboBoxCompany);
      tabPageOther.Controls.Add(checkBoxOldVersions);
      tabPageOther.Controls.Add(labelCompany);
      tabPageOther.Controls.Add(labelCategory);
      tabPageOther.Controls.Add(labelType);
      tabPageOther.Location = new Point(4, 22);
      tabPageOther.Name = "tabPageOther";
      tabPageOther.Padding = new Padding(3);
      tabPageOther.Size = new Size(137, 259);
      tabPageOther.TabIndex = 1;
      tabPageOther.Text = "Other";
      tabPageOther.UseVisualStyleBackColor = true;
      // 
      // checkBoxObsolete
      // 
      checkBoxObsolete.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
      checkBoxObsolete.AutoSize = true;
      checkBoxObsolete.Location = new Point(6, 213);
      checkBoxObsolete.Name = "checkBoxObsolete";
      checkBoxObsolete.Size = new Size(116, 17);
      checkBoxObsolete.TabIndex = 18;
      checkBoxObsolete.Text = "Show old speakers";
      checkBoxObsolete.UseVisualStyleBackColor = true;
      checkBoxObsolete.CheckedChanged += otherFilter_SelectedIndexChanged;
      // 
      // comboBoxType
      // 
      comboBoxType.DropDownStyle = ComboBoxStyle.DropDownList;
      comboBoxType.FormattingEnabled = true;
      comboBoxType.Location = new Point(3, 105);
      comboBoxType.Name = "comboBoxType";
      comboBoxType.Size = new Size(121, 21);
      comboBoxType.TabIndex = 17;
      comboBoxType.SelectedIndexChanged += otherFilter_SelectedIndexChanged;
      // 
      // comboBoxCategory
      // 
      comboBoxCategory.DropDownStyle = ComboBoxStyle.DropDownList;
      comboBoxCategory.FormattingEnabled = true;
      comboBoxCategory.Location = new Point(3, 65);
      comboBoxCategory.Name = "comboBoxCategory";
      comboBoxCategory.Size = new Size(121, 21);
      comboBoxCategory.TabIndex = 16;
      comboBoxCategory.SelectedIndexChanged += otherFilter_SelectedIndexChanged;
      // 
      // comboBoxCompany
      // 
      comboBoxCompany.DropDownStyle = ComboBoxStyle.DropDownList;
      comboBoxCompany.FormattingEnabled = true;
      comboBoxCompany.Location = new Point(3, 22);
      comboBoxCompany.Name = "comboBoxCompany";
      comboBoxCompany.Size = new Size(121, 21);
      comboBoxCompany.TabIndex = 15;
      comboBoxCompany.SelectedIndexChanged += otherFilter_SelectedIndexChanged;
      // 
      // checkBoxOldVersions
      // 
      checkBoxOldVersions.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
      checkBoxOldVersions.AutoSize = true;
      checkBoxOldVersions.Location = new Point(6, 236);
      checkBoxOldVersions.Name = "checkBoxOldVersions";
      checkBoxOldVersions.Size = new Size(108, 17);
      checkBoxOldVersions.TabIndex = 14;
      checkBoxOldVersions.Text = "Show all versions";
      checkBoxOldVersions.UseVisualStyleBackColor = true;
      checkBoxOldVersions.CheckedChanged += otherFilter_SelectedIndexChanged;
      // 
      // buttonCancel
      // 
      buttonCancel.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
      buttonCancel.DialogResult = DialogResult.Cancel;
      buttonCancel.Location = new Point(380, 16);
      buttonCancel.Name = "buttonCancel";
      buttonCancel.Size = new Size(75, 23);
      buttonCancel.TabIndex = 1;
      buttonCancel.Text = "Cancel";
      buttonCancel.UseVisualStyleBackColor = true;
      // 
      // buttonOk
      // 
      buttonOk.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
      buttonOk.DialogResult = DialogResult.OK;
      buttonOk.Location = new Point(299, 16);
      buttonOk.Name = "buttonOk";
      buttonOk.Size = new Size(75, 23);
      buttonOk.TabIndex = 0;
      buttonOk.Text = "Ok";
      buttonOk.UseVisualStyleBackColor = true;
      // 
      // toolStripStatusLabelSpeaker
      // 
      toolStripStatusLabelSpeaker.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
      toolStripStatusLabelSpeaker.AutoSize = true;
      toolStripStatusLabelSpeaker.Location = new Point(11, 21);
      toolStripStatusLabelSpeaker.Name = "toolStripStatusLabelSpeaker";
      toolStripStatusLabelSpeaker.Size = new Size(10, 13);
      toolStripStatusLabelSpeaker.TabIndex = 2;
      toolStripStatusLabelSpeaker.Text = "-";
      // 
      // SpeakerDatabaseForm
      // 
      AcceptButton = buttonOk;
      AutoScaleDimensions = new SizeF(6F, 13F);
      AutoScaleMode = AutoScaleMode.Font;
      CancelButton = buttonCancel;
      ClientSize = new Size(468, 477);
      Controls.Add(splitContainerMain);
      MaximizeBox = false;
      MinimizeBox = false;
      Name = "SpeakerDatabaseForm";
      ShowIcon = false;
      ShowInTaskbar = false;
      StartPosition = FormStartPosition.CenterParent;
      Text = "Speaker database";
      FormClosing += SpeakerDatabase_FormClosing;
      Load += SpeakerDatabase_Load;
      splitContainerMain.Panel1.ResumeLayout(false);
      splitContainerMain.Panel2.ResumeLayout(false);
      splitContainerMain.Panel2.PerformLayout();
      ((System.ComponentModel.ISupportInitialize)splitContainerMain).EndInit();
      splitContainerMain.ResumeLayout(false);
      splitContainerControl.Panel1.ResumeLayout(false);
      ((System.ComponentModel.ISupportInitialize)splitContainerControl).EndInit();
      splitContainerControl.ResumeLayout(false);
      tabControlFilter.ResumeLayout(false);
      tabPageOther.ResumeLayout(false);
      tabPageOther.PerformLayout();
      ResumeLayout(false);
    }

    #endregion
  }
}
