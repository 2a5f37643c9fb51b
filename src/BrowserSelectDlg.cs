/*
 * A modal Windows Forms dialog that loads browser data from a BSTier into an Infragistics grid,
 * lets the user filter and select rows, and writes the chosen sample IDs into a BrowserParam
 * before it closes. On Load it runs the search handler, which fetches a DataSet, binds the table
 * picked by SelectTable, formats DateTime columns and makes cells read-only. Selection and filter
 * events keep the Select All, Deselect All and Get buttons, the Get caption and the count label in
 * step; InitializeManualSelections reads that caption as state. Virtual members let derived
 * dialogs set the key column, switch to delete mode, pick the table and add their own parameter
 * setup. Callers show it through Execute and read the outcome through GetStatus.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Topos.Utility;
using Topos.ToposExceptions;
using Sherpa.DataTierInterface;

namespace MiriTec.Data {
    public class BrowserSelectDlg : Form, Sherpa.SherpaBSTier.IBSTierSetup {
        #region  DataMembers

        /// <summary>
        /// Source of the grid data, set once in the constructor.
        /// </summary>
        Sherpa.SherpaBSTier.BSTier mBSTier;
        /// <summary>
        /// Holds the output: SampleIDs is rebuilt from the grid before the dialog closes.
        /// </summary>
        BrowserParam mBrowserParam;
        /// <summary>
        /// Null until a fetch succeeds, and again after a failed fetch.
        /// </summary>
        System.Data.DataSet mDs;
        /// <summary>
        /// True while Select All or Deselect All loop over the rows, so AfterSelectChange does not
        /// recount on every row.
        /// </summary>
        bool mSelectInitialize;
        /// <summary>
        /// Created on the first filter change; mirrors the grid filters, keyed by column caption,
        /// for the display dialog.
        /// </summary>
        private Sherpa.SherpaBSTier.ColFilterList mColFilterList;
        private Sherpa.SherpaBSTier.FilterDisplayDlg mFilterDisplayDlg;
        #endregion

        #region Constructor Destructor

        /// <summary>
        /// This constructor builds no controls and sets no tier or parameter; only the two-argument
        /// constructor gives a working dialog.
        /// </summary>
        public BrowserSelectDlg() { }

        /// <summary>
        /// IsDeleteBrowser and DefineManualSelectKey are virtual and called here, so a derived
        /// override runs before the derived constructor body has set any of its own fields.
        /// </summary>
        public BrowserSelectDlg(Sherpa.SherpaBSTier.BSTier bsTier, Sherpa.BSTierInterface.ISetupParams brParam) {
            mBSTier = bsTier;
            // The cast throws InvalidCastException if a different ISetupParams implementation is
            // passed.
            mBrowserParam = (BrowserParam)brParam;
            InitializeComponent();

            // Delete mode hides Cancel and Get and shows Done, which the designer gives
            // DialogResult.OK.
            if( IsDeleteBrowser() ) {
                btnCancel.Visible = false;
                btnGetAll.Visible = false;
                btnSelectAll.Visible = true;
                btnDeselectAll.Visible = true;
                btnDone.Visible = true;
                this.Text = "File Manager - Deleting Samples";
            }
            // These stay disabled until the grid lays out rows or the selection changes.
            btnGetAll.Enabled = false;
            btnSelectAll.Enabled = false;
            btnDeselectAll.Enabled = false;

            // Define the Browser specific lineLoc column and key
            mManualSelectKey = DefineManualSelectKey();
            // A null key turns manual selection off: both ID-gathering methods then return early
            // and leave SampleIDs as it was.
            if( mManualSelectKey == null ) {
                btnSelectAll.Visible = false;
                btnDeselectAll.Visible = false;
            }

            // Set the sorting.
            ultraGrid1.DisplayLayout.Override.HeaderClickAction = Infragistics.Win.UltraWinGrid.HeaderClickAction.SortSingle;
            // The label stays hidden until the first count is shown.
            lblNumSelected.Visible = false;
        }

        protected override void Dispose(bool disposing) {
            if(disposing) {
                if (components != null) {
                    components.Dispose();
                }

                // The grid is nulled after disposal, and Event_FiltersCleared checks for null
                // before it touches the grid.
                ultraGrid1.Dispose();
                ultraGrid1 = null;
            }
            base.Dispose(disposing);
        }

        #endregion


        #region Properties

        /// <summary>
        /// Null until a search succeeds.
        /// </summary>
        public System.Data.DataSet DataSetRef {
            get { return mDs; }
        }

        public Sherpa.SherpaBSTier.BSTier BSTierRef {
            get { return mBSTier; }
        }

        public Infragistics.Win.UltraWinGrid.UltraGrid GridRef {
            get { return ultraGrid1; }
        }

        /// <summary>
        /// Counts every row, including rows hidden by filters; the label shows FilteredInRowCount
        /// instead.
        /// </summary>
        public int GridRowCount {
            get { return ultraGrid1.Rows.Count; }
        }

        /// <summary>
        ///  Overridable flag to allow GetAllSampleIDList to be performed.
        ///  Default allows this.
        /// </summary>
        virtual protected bool AllowGetAllSampleIDList { get { return true; } }

        #endregion Properties


        #region Event Handlers

        /// <summary>
        /// Fills SampleIDs the way Get does, but without the Get All fallback, then closes.
        /// </summary>
        private void btnSelected_Click(object sender, System.EventArgs e) {
            InitBrowserParam();
            Close();
        }

        private void btnCancel_Click(object sender, System.EventArgs e) {
            // The designer gives Cancel DialogResult.Cancel, so GetStatus then returns false.
            Close();
        }


        private void btnApply_Click(object sender, EventArgs e) {
            // Refreshes the parameter object from the current grid before new data replaces it.
            InitBrowserParam();

            // GetBrowserData returns null after a failure, and by then it has already closed the
            // dialog.
            mDs = GetBrowserData();
            if( mDs != null ) {
                ultraGrid1.DataSource =SelectTable(mDs);

                // Formatting is applied after binding, because the DateTime columns exist only
                // once the DataSource is set.
                SetDateTimeFormat(Topos.Utility.Utils.DateTimeFormatString);

                if( ultraGrid1.Rows.Count > 0 ) {
                    if( IsDeleteBrowser() ) {
                        ultraGrid1.Text = "Select One or More of the Displayed Samples to Delete";
                    } else {
                        ultraGrid1.Text = "Click [Get All] or Select One or More of the Displayed Samples to Accept";                
                    }                   
                    // Shows the count of rows that pass the current filters.
                    UpdateNumRecords(ultraGrid1.Rows.FilteredInRowCount);
                    InitSelectionParam();                    
                    // NoEdit keeps cells read-only while rows can still be selected.
                    InitCellActivation(Infragistics.Win.UltraWinGrid.Activation.NoEdit);
                }
                else {
                    ultraGrid1.Text = "No Samples Found";
                    UpdateNumRecords(0);
                    btnGetAll.Text = "Get All";
                }
            }
            else {
                // An empty table clears the old rows from the grid.
                ultraGrid1.DataSource = new System.Data.DataTable();
                ultraGrid1.Refresh();
                ultraGrid1.Text = "Choose Search Parameters and Click [Search]";
            }

        }

        private void ultraGrid1_InitializeLayout(object sender, Infragistics.Win.UltraWinGrid.InitializeLayoutEventArgs e) {
            // Initialize the Get Button state, Done after GetSamples
            btnGetAll.Enabled = (ultraGrid1.Rows.Count > 0);
            btnSelectAll.Enabled = (ultraGrid1.Rows.Count > 0);
            // A freshly bound grid has no selection, so Deselect All always starts disabled.
            btnDeselectAll.Enabled = false;
        }

        /// <summary>
        /// Counts selected rows and sets the buttons and label from that count. With 10 rows and 3
        /// selected, Select All stays enabled (10 &gt; 3), Deselect All is enabled, the caption
        /// reads "Get Selected" and the label shows "3 Selected".
        /// </summary>
        private void ultraGrid1_AfterSelectChange(object sender, Infragistics.Win.UltraWinGrid.AfterSelectChangeEventArgs e) {
            // Avoids continuous, unneccessary, firing of the event when SelectAll is pressed
            if( !mSelectInitialize) {
                // Get the number of the selected rows
                int cnt = 0;
                for(int i = 0;i < ultraGrid1.Rows.Count;i++) {
                    if(ultraGrid1.Rows[i].Selected) {
                        cnt++;
                    }
                }

                btnSelectAll.Enabled = (ultraGrid1.Rows.Count > cnt);
                btnDeselectAll.Enabled = (cnt > 0);

                // Update the label to reflect "Get" with the number selected
                if( mManualSelectKey != null ) {
                    // InitializeManualSelections compares the caption with "Get Selected", so the
                    // two strings must stay identical.
                    btnGetAll.Text = ((cnt > 0) ? "Get Selected" : "Get All");
                }

                UpdateNumSelected(cnt);
            }
        }

        private void btnSelectAll_Click(object sender, System.EventArgs e) {
            mSelectInitialize = true;
            for(int i = 0;i < ultraGrid1.Rows.Count;i++) {
                // Rows that fail a filter are deselected rather than selected, so the selection
                // matches FilteredInRowCount.
                ultraGrid1.Rows[i].Selected = !ultraGrid1.Rows[i].IsFilteredOut;
            }
            mSelectInitialize = false;
            btnSelectAll.Enabled = false;
            btnDeselectAll.Enabled = true;
            btnGetAll.Text = "Get Selected";
            UpdateNumSelected(ultraGrid1.Rows.FilteredInRowCount);
        }

        private void btnDeselectAll_Click(object sender, System.EventArgs e) {
            mSelectInitialize = true;
            for(int i = 0;i < ultraGrid1.Rows.Count;i++) {
                ultraGrid1.Rows[i].Selected = false;
            }
            mSelectInitialize = false;
            btnSelectAll.Enabled = true;
            btnDeselectAll.Enabled = false;
            btnGetAll.Text = "Get All";
            // With nothing selected, the label goes back to the record count.
            UpdateNumRecords(ultraGrid1.Rows.FilteredInRowCount);
        }

        private void btnGetAll_Click(object sender,System.EventArgs e) {
            InitBrowserParam();
            // If collecting selections left SampleIDs empty and the derived class allows it, every
            // row that passes the filters is taken instead.
            if( AllowGetAllSampleIDList && (mBrowserParam.SampleIDs.Count == 0) ) {
                InitializeGetAllSampleIDs();
            }
            Close();
        }

        private void btnDelete_Click(object sender, System.EventArgs e) {
            // The base DeleteSelectedRecords returns false, so these buttons change only when a
            // derived class reports a delete.
            if(DeleteSelectedRecords()) {
                btnSelectAll.Enabled = false;
                btnDeselectAll.Enabled = false;
            }
        }

        private void ultraGrid1_AfterRowFilterChanged(object sender, Infragistics.Win.UltraWinGrid.AfterRowFilterChangedEventArgs e) {
            int numFilters = 0;
            Infragistics.Win.UltraWinGrid.FilterConditionsCollection cond = null;
            // Selection is cleared because the set of visible rows has changed.
            ultraGrid1.Selected.Rows.Clear();
            Infragistics.Win.UltraWinGrid.ColumnFilter colFilter = e.NewColumnFilter;
            if( colFilter != null ) {
                cond = colFilter.FilterConditions;
                numFilters = cond.Count;
            }

            if( mColFilterList == null ) {
                mColFilterList = new Sherpa.SherpaBSTier.ColFilterList();
            }

            string column = e.Column.Header.Caption;
            // Old entries for this column are removed first, so the list holds only the conditions
            // now on the grid.
            mColFilterList.DeleteFilter(column);
            if( numFilters > 0 ) {
                bool valid = false;
                string compOp = null;
                string strVal = null;
                object objVal = null;
                // The enum name of the column's logical operator, such as "And" or "Or", is stored
                // with every condition of that column.
                string orOp = colFilter.LogicalOperator.ToString();
                foreach( Infragistics.Win.UltraWinGrid.FilterCondition item in cond ) {
                    // Conditions with an unmapped operator or a null value are left out of the
                    // list; the grid still applies them.
                    valid = TranslateOperator(item.ComparisionOperator, out compOp);
                    objVal = item.CompareValue;
                    if( objVal != null ) {
                        if( valid ) {
                            // DBNull shows as "(DBNull)", a column reference as its name in
                            // brackets, anything else in single quotes. An Equals condition on 5
                            // is stored as "=" with "'5'".
                            if(objVal is System.DBNull) {
                                strVal = "(DBNull)";
                            }
                            else if(objVal is Infragistics.Win.UltraWinGrid.UltraGridColumn) {
                                strVal = string.Format("[{0}]",objVal.ToString());
                            }
                            else {
                                strVal = string.Format("'{0}'",objVal.ToString());
                            }
                            mColFilterList.AddFilter(column, orOp, compOp, strVal);
                        }
                    }
                }
            } else {
                mColFilterList.DeleteFilter(column);
            }

            if( mColFilterList != null ) {
                // The Show Filters button is enabled only while at least one condition is
                // mirrored.
                btnShowFilters.Enabled = (mColFilterList.Count > 0);
            } else {
                btnShowFilters.Enabled = false;
            }
            UpdateNumRecords(ultraGrid1.Rows.FilteredInRowCount);
        }

        /// <summary>
        /// Opens a non-modal display dialog that starts at the centre of the Show Filters button.
        /// With the panel at (0,0) and the button at (208,592), sized 128x24, the client point is
        /// (272,604), which is then converted to screen coordinates.
        /// </summary>
        private void btnShowFilters_Click(object sender, System.EventArgs e) {
            if( mColFilterList != null ) {
                Sherpa.SherpaBSTier.FilterDisplayDlg fDlg = new Sherpa.SherpaBSTier.FilterDisplayDlg();
                fDlg.Owner = this;
                fDlg.Initialize(mColFilterList.BuildListViewFilters());
                int formYtop = btnShowFilters.Parent.Top + btnShowFilters.Top;
                int formXleft = btnShowFilters.Parent.Left + btnShowFilters.Left;
                System.Drawing.Point point = PointToScreen(new System.Drawing.Point(formXleft + btnShowFilters.Width / 2,formYtop + btnShowFilters.Height / 2));
                fDlg.SetStartLocation(point);
                // Both handlers are removed again in Event_FilterDlgClosing.
                fDlg.FiltersClearedEvent += new Sherpa.SherpaBSTier.FilterDisplayDlg.FiltersClearedHandler(Event_FiltersCleared);
                fDlg.FilterDlgClosedEvent += new Sherpa.SherpaBSTier.FilterDisplayDlg.FilterDlgClosedHandler(Event_FilterDlgClosing);
                // Only the newest display dialog is tracked; each one's closing handler unhooks
                // the dialog that closed.
                mFilterDisplayDlg = fDlg;
                mFilterDisplayDlg.Show();
            }
        }

        /// <summary>
        /// Raised by the display dialog; clears the mirrored list and the grid's own filters
        /// together so the two stay in step.
        /// </summary>
        public void Event_FiltersCleared(object sender, EventArgs e) {
            if( mColFilterList != null ) {
                mColFilterList.ClearAllFilters();
            }
            if( ultraGrid1 != null ) {
                if( ultraGrid1.Rows.ColumnFilters != null ) {
                    ultraGrid1.Rows.ColumnFilters.ClearAllFilters();
                    // Makes the grid re-evaluate its rows after the conditions are removed.
                    ultraGrid1.DisplayLayout.RefreshFilters();                    
                    // With no rows selected, this shows the record count again.
                    UpdateNumSelected(ultraGrid1.Selected.Rows.Count);
                    if( ultraGrid1.Rows != null && ultraGrid1.Rows.Count > 0 ) {
                        ultraGrid1.DisplayLayout.RowScrollRegions[0].ScrollRowIntoView(ultraGrid1.Rows[0]);
                    }
                }
            }
            // With the filters gone, there is nothing left to show.
            btnShowFilters.Enabled = false;
        }

        public void Event_FilterDlgClosing(object sender, EventArgs e){
            // Handlers are removed from the dialog that closed so it keeps no reference to this
            // form; the field is cleared only when that dialog is the one tracked.
            Sherpa.SherpaBSTier.FilterDisplayDlg closedDlg = (Sherpa.SherpaBSTier.FilterDisplayDlg)sender;
            // A new delegate removes the old one, because delegates compare equal when they have
            // the same target and method.
            closedDlg.FiltersClearedEvent -= new Sherpa.SherpaBSTier.FilterDisplayDlg.FiltersClearedHandler(Event_FiltersCleared);
            closedDlg.FilterDlgClosedEvent -= new Sherpa.SherpaBSTier.FilterDisplayDlg.FilterDlgClosedHandler(Event_FilterDlgClosing);
            if( mFilterDisplayDlg == closedDlg ) {
                mFilterDisplayDlg = null;
            }
        }

        #endregion

        #region  Protected Methods
        private void UpdateNumSelected(int numsel) {
            // Zero selected shows the "N Records" count of the rows filtered in, through
            // UpdateNumRecords, which also disables Get All when that count is zero.
            if( numsel == 0) {
                UpdateNumRecords(ultraGrid1.Rows.FilteredInRowCount);
            }
            else {
                lblNumSelected.Text = string.Format("{0} Selected", numsel.ToString());
                lblNumSelected.Visible = true;
            }
        }

        /// <summary>
        /// A count of 0 shows "0 Records" and disables Get, so there is no Get with nothing to
        /// return.
        /// </summary>
        private void UpdateNumRecords(int numrec) {
            lblNumSelected.Text = string.Format("{0} Records", numrec.ToString());
            lblNumSelected.Visible = true;
            btnGetAll.Enabled = (numrec > 0);
        }

        /// <summary>
        /// The key must equal a band 0 column Key exactly; returning null turns manual selection
        /// off.
        /// </summary>
        virtual protected string DefineManualSelectKey() {
            // By default return the column key string for Line Positions.
            return "LinePos";
        }

        /// <summary>
        /// Read in the constructor to set up the buttons and in the search handler to pick the grid
        /// caption.
        /// </summary>
        virtual protected bool IsDeleteBrowser() {
            return false;
        }

        /// <summary>
        /// Return true when records were deleted; that disables Select All and Deselect All.
        /// </summary>
        virtual protected bool DeleteSelectedRecords() {
            return false;
        }

        protected void SetDateTimeFormat(string dtFormat) {
            // Set the formatting of the DateTime columns in all the bands
            for( int b = 0; b < ultraGrid1.DisplayLayout.Bands.Count; b++) {
                for( int i = 0; i < ultraGrid1.DisplayLayout.Bands[b].Columns.Count; i++) {
                    // Only columns typed exactly System.DateTime are changed; columns of other
                    // types keep their format.
                    if( ultraGrid1.DisplayLayout.Bands[b].Columns[i].DataType == System.Type.GetType("System.DateTime") ) {
                        ultraGrid1.DisplayLayout.Bands[b].Columns[i].Format = dtFormat;
                    }
                }
            }
        }

        /// <summary>
        /// On either exception it shows a message, sets DialogResult to Cancel, closes the dialog
        /// and returns null.
        /// </summary>
        virtual protected System.Data.DataSet GetBrowserData() {
            System.Data.DataSet ds = null;
            try {
                ds = mBSTier.GetBrowserData();
            } catch(BSTierException bste) {
                ExceptionMessageBox.Show(bste.Message,"Please select Additional Details for more information",bste);
                DialogResult = DialogResult.Cancel;
                Close();
            } catch(Exception ex) {
                string msg = "Failure reading the file to retrieve the Browser Data";
                ExceptionMessageBox.Show(msg,"Please select Additional Details for more information",ex);
                DialogResult = DialogResult.Cancel;
                Close();
            }
            return ds;
        }
        /// <summary>
        /// Columns exist only after binding, so derived classes call these helpers from hooks that
        /// run afterward, such as InitDerivedSelectionParam.
        /// </summary>
        protected void SetDateTimeFormat(int band,int column,string dtFormat) {
            ultraGrid1.DisplayLayout.Bands[band].Columns[column].Format = dtFormat;
        }

        protected void SetDateTimeFormat(int band,string columnName,string dtFormat) {
            // Set the formatting for a single column in a band
            ultraGrid1.DisplayLayout.Bands[band].Columns[columnName].Format = dtFormat;
        }

        protected void SetColumnWidth(int band,string columnName,int width) {
            ultraGrid1.DisplayLayout.Bands[band].Columns[columnName].Width = width;
        }

        protected void SetColumnWidth(int band,int column,int width) {
            ultraGrid1.DisplayLayout.Bands[band].Columns[column].Width = width;
        }

        protected void HideColumn(int band,string columnName) {
            ultraGrid1.DisplayLayout.Bands[band].Columns[columnName].Hidden = true;
        }

        protected void HideColumn(int band,int columnIndex) {
            ultraGrid1.DisplayLayout.Bands[band].Columns[columnIndex].Hidden = true;
        }

        /// <summary>
        /// Applies the same activation to every column in every band.
        /// </summary>
        private void InitCellActivation(Infragistics.Win.UltraWinGrid.Activation activationType) {
            for( int b = 0; b < ultraGrid1.DisplayLayout.Bands.Count; b++)
            {
                for( int i = 0; i < ultraGrid1.DisplayLayout.Bands[b].Columns.Count; i++)
                {
                    ultraGrid1.DisplayLayout.Bands[b].Columns[i].CellActivation = activationType;
                }
            }
        }

        private void InitBrowserParam() {
            // Derived setup runs first; when a key column is set, SampleIDs is then rebuilt from
            // the grid, replacing whatever that setup put there.
            InitDerivedBrowserParam();
            InitializeManualSelections();
        }

        private void InitSelectionParam() {
            // Runs only after a search returns at least one row.
            InitDerivedSelectionParam();
        }

        private void InitializeManualSelections() {
            if( mManualSelectKey == null) {
                return;
            }

            // Get the Manual Select Key that matches the mManualSelectKey column in the grid
            int keyIndex = -1;
            // Only band 0 is searched, and the first column whose Key matches is used.
            for( int i = 0; i < ultraGrid1.DisplayLayout.Bands[0].Columns.Count; ++i ) {
                if( mManualSelectKey == ultraGrid1.DisplayLayout.Bands[0].Columns[i].Key ) {
                    keyIndex = i;
                    break;
                }
            }

            // Build the SampleID string holding the list of SampleIDs returned from the Manual Selection of samples
            mBrowserParam.SampleIDs.Clear();
            // An exception from the cell lookup or the sort, for example when no column matched
            // and the index is still -1, shows a message and keeps the IDs gathered so far.
            try {
                // If button text does not say Get Selected then there are no selected samples, so get the all from the Rows (all Shown).
                bool getSelectedPressed = btnGetAll.Text == "Get Selected";
                for( int i = 0; i < ultraGrid1.Rows.Count; i++) {
                    // With 5 rows, rows 1 and 3 selected and row 3 filtered out, "Get Selected"
                    // adds only row 1; "Get All" adds every row that is not filtered out.
                    if( ultraGrid1.Rows[i].Selected || !getSelectedPressed) {
                        if( !ultraGrid1.Rows[i].IsFilteredOut ) {
                            mBrowserParam.SampleIDs.Add(ultraGrid1.Rows[i].Cells[keyIndex].Value);
                        }
                    }
                }
                // Sort the ID's
                if( mBrowserParam.SampleIDs.Count > 1 ) {
                    // Sorted with the list's default ordering, so the IDs come back ascending.
                    mBrowserParam.SampleIDs.Sort();
                }
            } catch {
                System.Windows.Forms.MessageBox.Show("A Failure occurred finding the manual selections");
            }
        }

        /// <summary>
        /// Unlike the manual path, this takes every row that passes the filters, whatever its
        /// selection, and does not sort.
        /// </summary>
        private void InitializeGetAllSampleIDs() {
            if( mManualSelectKey == null) {
                return;
            }

            // Get the Manual Select Key that matches the mManualSelectKey column in the grid
            int keyIndex = -1;
            for( int i = 0; i < ultraGrid1.DisplayLayout.Bands[0].Columns.Count; ++i ) {
                if( mManualSelectKey == ultraGrid1.DisplayLayout.Bands[0].Columns[i].Key ) {
                    keyIndex = i;
                    break;
                }
            }

            // Get all the SampleID in the grid 
            try {
                mBrowserParam.SampleIDs.Clear();
                for( int i = 0; i < ultraGrid1.Rows.Count; i++) {
                    if( !ultraGrid1.Rows[i].IsFilteredOut ) {
                        mBrowserParam.SampleIDs.Add(ultraGrid1.Rows[i].Cells[keyIndex].Value);
                    }
                }
            } catch {
                System.Windows.Forms.MessageBox.Show("A Failure occurred building query Id list");
            }
        }

        /// <summary>
        /// The index counts all rows, including those hidden by filters.
        /// </summary>
        public bool GridRowSelected(int rowIndex) {
            return ultraGrid1.Rows[rowIndex].Selected;
        }

        #endregion

        #region  Derived Only Methods

        virtual protected void InitDerivedBrowserParam() { }

        virtual protected void InitDerivedSelectionParam() { }

        /// <summary>
        /// Returns the first table; a DataSet with no tables makes the indexer throw.
        /// </summary>
        virtual protected System.Data.DataTable SelectTable(System.Data.DataSet dataSet) {
            return dataSet.Tables[0];
        }

        /// <summary>
        /// Looks a table up by name; DataTableCollection returns null when no table has that name.
        /// </summary>
        protected System.Data.DataTable GetTable(string ColumnName) {
            return mDs.Tables[ColumnName];
        }
        #endregion

        #region  Interface IBSTierSetup

        virtual public void Execute() {
            // Blocks until the dialog closes; the Load handler runs the first search before the
            // dialog appears.
            ShowDialog();
        }

        /// <summary>
        /// True only for OK, which the Get and Done buttons carry; Cancel and a failed fetch leave
        /// Cancel.
        /// </summary>
        virtual public bool GetStatus() {
            bool ok = false;
            if( DialogResult == DialogResult.OK ) {
                ok = true;
            }
            return ok;
        }

        #endregion

        #region Initialization Methods

        /// <summary>
        /// Maps a grid operator to the text kept in the filter list, such as GreaterThanOrEqualTo
        /// to "&gt;=". Any other operator returns false and shows a message box, once for each such
        /// condition.
        /// </summary>
        private bool TranslateOperator(Infragistics.Win.UltraWinGrid.FilterComparisionOperator opEnum,out string op) {
            bool valid = true;
            op = null;
            switch(opEnum) {
            case Infragistics.Win.UltraWinGrid.FilterComparisionOperator.Equals:
                op = "=";
                break;
            case Infragistics.Win.UltraWinGrid.FilterComparisionOperator.GreaterThan:
                op = ">";
                break;
            case Infragistics.Win.UltraWinGrid.FilterComparisionOperator.GreaterThanOrEqualTo:
                op = ">=";
                break;
            case Infragistics.Win.UltraWinGrid.FilterComparisionOperator.LessThan:
                op = "<";
                break;
            case Infragistics.Win.UltraWinGrid.FilterComparisionOperator.LessThanOrEqualTo:
                op = "<=";
                break;
            case Infragistics.Win.UltraWinGrid.FilterComparisionOperator.NotEquals:
                op = "<>";
                break;
            case Infragistics.Win.UltraWinGrid.FilterComparisionOperator.Like:
                op = "Like";
                break;
            case Infragistics.Win.UltraWinGrid.FilterComparisionOperator.NotLike:
                op = "NotLike";
                break;
            case Infragistics.Win.UltraWinGrid.FilterComparisionOperator.Contains:
                op = "Contains";
                break;
            case Infragistics.Win.UltraWinGrid.FilterComparisionOperator.DoesNotContain:
                op = "DoesNotContain";
                break;
            case Infragistics.Win.UltraWinGrid.FilterComparisionOperator.DoesNotEndWith:
                op = "DoesNotEndWith";
                break;
            case Infragistics.Win.UltraWinGrid.FilterComparisionOperator.DoesNotMatch:
                op = "DoesNotMatch";
                break;
            case Infragistics.Win.UltraWinGrid.FilterComparisionOperator.DoesNotStartWith:
                op = "DoesNotStartWith";
                break;
            case Infragistics.Win.UltraWinGrid.FilterComparisionOperator.EndsWith:
                op = "EndsWith";
                break;
            case Infragistics.Win.UltraWinGrid.FilterComparisionOperator.Match:
                op = "Match";
                break;
            case Infragistics.Win.UltraWinGrid.FilterComparisionOperator.StartsWith:
                op = "StartsWith";
                break;
            default:
                valid = false;
                System.Windows.Forms.MessageBox.Show("Operator " + opEnum.ToString() + " not found", "Grid Filters", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Information);
                break;
            }
            return valid;
        }


        #endregion

        #region Component Designer generated code
        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent() {
            System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(BrowserSelectDlg));
            this.panelButtons = new System.Windows.Forms.Panel();
            this.btnDone = new System.Windows.Forms.Button();
            this.btnGetAll = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.btnDeselectAll = new System.Windows.Forms.Button();
            this.btnSelectAll = new System.Windows.Forms.Button();
            this.panelData = new System.Windows.Forms.Panel();
            this.btnShowFilters = new System.Windows.Forms.Button();
            this.lblNumSelected = new System.Windows.Forms.Label();
            this.ultraGrid1 = new Infragistics.Win.UltraWinGrid.UltraGrid();
            this.panelButtons.SuspendLayout();
            this.panelData.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.ultraGrid1)).BeginInit();
            this.SuspendLayout();
            // 
            // panelButtons
            // 
            this.panelButtons.Controls.Add(this.btnDone);
            this.panelButtons.Controls.Add(this.btnGetAll);
            this.panelButtons.Controls.Add(this.btnCancel);
            this.panelButtons.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.panelButtons.Location = new System.Drawing.Point(0, 630);
            this.panelButtons.Name = "panelButtons";
            this.panelButtons.Size = new System.Drawing.Size(1016, 64);
            this.panelButtons.TabIndex = 0;
            // 
            // btnDone
            // 
            this.btnDone.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnDone.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.btnDone.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
            this.btnDone.Location = new System.Drawing.Point(856, 16);
            this.btnDone.Name = "btnDone";
            this.btnDone.Size = new System.Drawing.Size(144, 32);
            this.btnDone.TabIndex = 7;
            this.btnDone.Text = "Done";
            this.btnDone.Visible = false;
            // 
            // btnGetAll
            // 
            this.btnGetAll.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.btnGetAll.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.btnGetAll.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
            this.btnGetAll.Location = new System.Drawing.Point(120, 16);
            this.btnGetAll.Name = "btnGetAll";
            this.btnGetAll.Size = new System.Drawing.Size(128, 32);
            this.btnGetAll.TabIndex = 5;
            this.btnGetAll.Tag = "1";
            this.btnGetAll.Text = "Get All";
            this.btnGetAll.Click += new System.EventHandler(this.btnGetAll_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
            this.btnCancel.Location = new System.Drawing.Point(8, 16);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(96, 32);
            this.btnCancel.TabIndex = 1;
            this.btnCancel.Text = "Cancel";
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            // 
            // btnDeselectAll
            // 
            this.btnDeselectAll.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnDeselectAll.BackColor = System.Drawing.SystemColors.Control;
            this.btnDeselectAll.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
            this.btnDeselectAll.Location = new System.Drawing.Point(896, 592);
            this.btnDeselectAll.Name = "btnDeselectAll";
            this.btnDeselectAll.Size = new System.Drawing.Size(104, 24);
            this.btnDeselectAll.TabIndex = 4;
            this.btnDeselectAll.Text = "Deselect All";
            this.btnDeselectAll.Click += new System.EventHandler(this.btnDeselectAll_Click);
            // 
            // btnSelectAll
            // 
            this.btnSelectAll.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnSelectAll.BackColor = System.Drawing.SystemColors.Control;
            this.btnSelectAll.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
            this.btnSelectAll.Location = new System.Drawing.Point(784, 592);
            this.btnSelectAll.Name = "btnSelectAll";
            this.btnSelectAll.Size = new System.Drawing.Size(104, 24);
            this.btnSelectAll.TabIndex = 3;
            this.btnSelectAll.Text = "Select All";
            this.btnSelectAll.Click += new System.EventHandler(this.btnSelectAll_Click);
            // 
            // panelData
            // 
            this.panelData.BackColor = System.Drawing.Color.White;
            this.panelData.Controls.Add(this.btnShowFilters);
            this.panelData.Controls.Add(this.lblNumSelected);
            this.panelData.Controls.Add(this.ultraGrid1);
            this.panelData.Controls.Add(this.btnSelectAll);
            this.panelData.Controls.Add(this.btnDeselectAll);
            this.panelData.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panelData.Location = new System.Drawing.Point(0, 0);
            this.panelData.Name = "panelData";
            this.panelData.Size = new System.Drawing.Size(1016, 630);
            this.panelData.TabIndex = 3;
            // 
            // btnShowFilters
            // 
            this.btnShowFilters.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.btnShowFilters.BackColor = System.Drawing.SystemColors.Control;
            this.btnShowFilters.Location = new System.Drawing.Point(208, 592);
            this.btnShowFilters.Name = "btnShowFilters";
            this.btnShowFilters.Size = new System.Drawing.Size(128, 24);
            this.btnShowFilters.TabIndex = 7;
            this.btnShowFilters.Text = "Show Applied Filters...";
            this.btnShowFilters.Click += new System.EventHandler(this.btnShowFilters_Click);
            // 
            // lblNumSelected
            // 
            this.lblNumSelected.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.lblNumSelected.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
            this.lblNumSelected.Location = new System.Drawing.Point(24, 592);
            this.lblNumSelected.Name = "lblNumSelected";
            this.lblNumSelected.Size = new System.Drawing.Size(160, 24);
            this.lblNumSelected.TabIndex = 5;
            this.lblNumSelected.Text = "0 Selected";
            this.lblNumSelected.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // ultraGrid1
            // 
            this.ultraGrid1.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.ultraGrid1.Cursor = System.Windows.Forms.Cursors.Default;
            this.ultraGrid1.DisplayLayout.BorderStyle = Infragistics.Win.UIElementBorderStyle.Inset;
            this.ultraGrid1.DisplayLayout.Override.AllowRowFiltering = Infragistics.Win.DefaultableBoolean.True;
            this.ultraGrid1.DisplayLayout.Override.RowFilterAction = Infragistics.Win.UltraWinGrid.RowFilterAction.AppearancesOnly;
            this.ultraGrid1.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
            this.ultraGrid1.Location = new System.Drawing.Point(0, 0);
            this.ultraGrid1.Name = "ultraGrid1";
            this.ultraGrid1.Size = new System.Drawing.Size(1016, 584);
            this.ultraGrid1.TabIndex = 0;
            this.ultraGrid1.Text = "Choose Search Parameters and Click [Search]";
            this.ultraGrid1.InitializeLayout += new Infragistics.Win.UltraWinGrid.InitializeLayoutEventHandler(this.ultraGrid1_InitializeLayout);
            this.ultraGrid1.AfterSelectChange += new Infragistics.Win.UltraWinGrid.AfterSelectChangeEventHandler(this.ultraGrid1_AfterSelectChange);
            this.ultraGrid1.AfterRowFilterChanged += new Infragistics.Win.UltraWinGrid.AfterRowFilterChangedEventHandler(this.ultraGrid1_AfterRowFilterChanged);
            // 
            // BrowserSelectDlg
            // 
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(1016, 694);
            this.Controls.Add(this.panelData);
            this.Controls.Add(this.panelButtons);
            this.HelpButton = true;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MinimizeBox = false;
            this.Name = "BrowserSelectDlg";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "File Browser - Selecting Samples";
            this.Load += new System.EventHandler(this.BrowserSelectDlg_Load);
            this.panelButtons.ResumeLayout(false);
            this.panelData.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.ultraGrid1)).EndInit();
            this.ResumeLayout(false);

        }
        #endregion
        #region Data Members
        private System.Windows.Forms.Panel panelButtons;
        private System.Windows.Forms.Panel panelData;
        private System.Windows.Forms.Button btnCancel;
        private Infragistics.Win.UltraWinGrid.UltraGrid ultraGrid1;
        private System.ComponentModel.Container components = null;
        private System.Windows.Forms.Button btnSelectAll;
        private System.Windows.Forms.Button btnDeselectAll;
        /// <summary>
        /// Protected so derived dialogs can reach the Get button.
        /// </summary>
        protected System.Windows.Forms.Button btnGetAll;
        private System.Windows.Forms.Button btnDone;
        private System.Windows.Forms.Label lblNumSelected;
        private System.Windows.Forms.Button btnShowFilters;
        /// <summary>
        /// Set once in the constructor from DefineManualSelectKey.
        /// </summary>
        private string mManualSelectKey;
        #endregion

        /// <summary>
        /// Runs the search before the dialog is shown; the handler does not read its EventArgs, so
        /// null is passed.
        /// </summary>
        private void BrowserSelectDlg_Load(object sender, EventArgs e) {
            // Refresh the browser data when the form starts
            btnApply_Click(this, null);
        }
    }
}
