namespace BrasaTec.Forms
{
	partial class IniDefaultsForm
	{
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		/// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Windows Form Designer generated code

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(BrasaTec.Forms.IniDefaultsForm));
			this.iniDefaultsDataGridView = new System.Windows.Forms.DataGridView();
			this.sectionDataGridViewTextBoxColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.keyDataGridViewTextBoxColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.existingValueDataGridViewTextBoxColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.newValueDataGridViewTextBoxColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.jADEIniEntryBindingSource = new System.Windows.Forms.BindingSource(this.components);
			this._iniDefaultsDataSet = new BrasaTec.Forms.IniDefaultsDataSet();
			this.btUpdate = new System.Windows.Forms.Button();
			((System.ComponentModel.ISupportInitialize)(this.iniDefaultsDataGridView)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.jADEIniEntryBindingSource)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this._iniDefaultsDataSet)).BeginInit();
			this.SuspendLayout();
			// 
			// iniDefaultsDataGridView
			// 
			this.iniDefaultsDataGridView.AllowUserToAddRows = false;
			this.iniDefaultsDataGridView.AllowUserToDeleteRows = false;
			this.iniDefaultsDataGridView.AllowUserToOrderColumns = true;
			this.iniDefaultsDataGridView.AllowUserToResizeRows = false;
			this.iniDefaultsDataGridView.AutoGenerateColumns = false;
			this.iniDefaultsDataGridView.AutoSizeColumnsMode = System.Windows.Forms.DataGridViewAutoSizeColumnsMode.AllCells;
			this.iniDefaultsDataGridView.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
			this.iniDefaultsDataGridView.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.sectionDataGridViewTextBoxColumn,
            this.keyDataGridViewTextBoxColumn,
            this.existingValueDataGridViewTextBoxColumn,
            this.newValueDataGridViewTextBoxColumn});
			this.iniDefaultsDataGridView.DataSource = this.jADEIniEntryBindingSource;
			this.iniDefaultsDataGridView.Dock = System.Windows.Forms.DockStyle.Top;
			this.iniDefaultsDataGridView.Location = new System.Drawing.Point(0, 0);
			this.iniDefaultsDataGridView.MultiSelect = false;
			this.iniDefaultsDataGridView.Name = "iniDefaultsDataGridView";
			this.iniDefaultsDataGridView.RowHeadersVisible = false;
			this.iniDefaultsDataGridView.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
			this.iniDefaultsDataGridView.Size = new System.Drawing.Size(584, 321);
			this.iniDefaultsDataGridView.TabIndex = 15;
			// 
			// sectionDataGridViewTextBoxColumn
			// 
			this.sectionDataGridViewTextBoxColumn.DataPropertyName = "Section";
			this.sectionDataGridViewTextBoxColumn.HeaderText = "Section";
			this.sectionDataGridViewTextBoxColumn.Name = "sectionDataGridViewTextBoxColumn";
			this.sectionDataGridViewTextBoxColumn.ReadOnly = true;
			this.sectionDataGridViewTextBoxColumn.Width = 68;
			// 
			// keyDataGridViewTextBoxColumn
			// 
			this.keyDataGridViewTextBoxColumn.DataPropertyName = "Key";
			this.keyDataGridViewTextBoxColumn.HeaderText = "Key";
			this.keyDataGridViewTextBoxColumn.Name = "keyDataGridViewTextBoxColumn";
			this.keyDataGridViewTextBoxColumn.ReadOnly = true;
			this.keyDataGridViewTextBoxColumn.Width = 50;
			// 
			// existingValueDataGridViewTextBoxColumn
			// 
			this.existingValueDataGridViewTextBoxColumn.DataPropertyName = "ExistingValue";
			this.existingValueDataGridViewTextBoxColumn.HeaderText = "ExistingValue";
			this.existingValueDataGridViewTextBoxColumn.Name = "existingValueDataGridViewTextBoxColumn";
			this.existingValueDataGridViewTextBoxColumn.ReadOnly = true;
			this.existingValueDataGridViewTextBoxColumn.Width = 95;
			// 
			// newValueDataGridViewTextBoxColumn
			// 
			this.newValueDataGridViewTextBoxColumn.DataPropertyName = "NewValue";
			this.newValueDataGridViewTextBoxColumn.HeaderText = "NewValue";
			this.newValueDataGridViewTextBoxColumn.Name = "newValueDataGridViewTextBoxColumn";
			this.newValueDataGridViewTextBoxColumn.ReadOnly = true;
			this.newValueDataGridViewTextBoxColumn.Width = 81;
			// 
			// jADEIniEntryBindingSource
			// 
			this.jADEIniEntryBindingSource.DataMember = "JADEIniEntry";
			this.jADEIniEntryBindingSource.DataSource = this._iniDefaultsDataSet;
			// 
			// _iniDefaultsDataSet
			// 
			this._iniDefaultsDataSet.DataSetName = "IniDefaultsDataSet";
			this._iniDefaultsDataSet.SchemaSerializationMode = System.Data.SchemaSerializationMode.IncludeSchema;
			// 
			// btUpdate
			// 
			this.btUpdate.Location = new System.Drawing.Point(472, 327);
			this.btUpdate.Name = "btUpdate";
			this.btUpdate.Size = new System.Drawing.Size(100, 23);
			this.btUpdate.TabIndex = 16;
			this.btUpdate.Text = "Update Values";
			this.btUpdate.UseVisualStyleBackColor = true;
			this.btUpdate.Click += new System.EventHandler(this.btUpdate_Click);
			// 
			// IniDefaultsForm
			// 
			this.AcceptButton = this.btUpdate;
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(584, 362);
			this.Controls.Add(this.btUpdate);
			this.Controls.Add(this.iniDefaultsDataGridView);
			this.Name = "IniDefaultsForm";
			this.Text = "Settings Update";
			this.Load += new System.EventHandler(this.IniDefaultsForm_Load);
			this.Shown += new System.EventHandler(this.IniDefaultsForm_Shown);
			((System.ComponentModel.ISupportInitialize)(this.iniDefaultsDataGridView)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.jADEIniEntryBindingSource)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this._iniDefaultsDataSet)).EndInit();
			this.ResumeLayout(false);

		}

		#endregion
		private System.Windows.Forms.DataGridView iniDefaultsDataGridView;
		private System.Windows.Forms.Button btUpdate;
		private System.Windows.Forms.BindingSource jADEIniEntryBindingSource;
		private IniDefaultsDataSet _iniDefaultsDataSet;
		private System.Windows.Forms.DataGridViewTextBoxColumn sectionDataGridViewTextBoxColumn;
		private System.Windows.Forms.DataGridViewTextBoxColumn keyDataGridViewTextBoxColumn;
		private System.Windows.Forms.DataGridViewTextBoxColumn existingValueDataGridViewTextBoxColumn;
		private System.Windows.Forms.DataGridViewTextBoxColumn newValueDataGridViewTextBoxColumn;
	}
}
