using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using App.Native;

namespace RalveMex
{
	public partial class OptionsForm : AlnoZa.DialogForms.OptionsFormBase
	{
		private void InitializeComponent()
		{
			components = new System.ComponentModel.Container();
			ComponentResourceManager resources = new ComponentResourceManager(typeof(OptionsForm));
			toolTip = new System.Windows.Forms.ToolTip(components);
			outputFolderMenu = new System.Windows.Forms.ContextMenuStrip(components);
			resetOutputFolderMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			okButton = new System.Windows.Forms.Button();
			cancelButton = new System.Windows.Forms.Button();
			linkLabel1 = new System.Windows.Forms.LinkLabel();
			label1 = new System.Windows.Forms.Label();
			iconButton1 = new AlnoZa.Controls.IconButton();
			tabPage7 = new System.Windows.Forms.TabPage();
			button1 = new System.Windows.Forms.Button();
			AcceleratedConnectionCountUpDown = new System.Windows.Forms.NumericUpDown();
			label2 = new System.Windows.Forms.Label();
			textBox1 = new System.Windows.Forms.TextBox();
			textBox2 = new System.Windows.Forms.TextBox();
			textBox3 = new System.Windows.Forms.TextBox();
			textBox4 = new System.Windows.Forms.TextBox();
			proxyCombo = new System.Windows.Forms.ComboBox();
			linkLabel2 = new System.Windows.Forms.LinkLabel();
			label3 = new System.Windows.Forms.Label();
			label4 = new System.Windows.Forms.Label();
			label5 = new System.Windows.Forms.Label();
			label6 = new System.Windows.Forms.Label();
			tabPage6 = new System.Windows.Forms.TabPage();
			checkBox1 = new System.Windows.Forms.CheckBox();
			checkBox2 = new System.Windows.Forms.CheckBox();
			clearHistoryCombo = new System.Windows.Forms.ComboBox();
			label7 = new System.Windows.Forms.Label();
			checkBox3 = new System.Windows.Forms.CheckBox();
			checkBox4 = new System.Windows.Forms.CheckBox();
			checkBox5 = new System.Windows.Forms.CheckBox();
			comboBox1 = new System.Windows.Forms.ComboBox();
			label8 = new System.Windows.Forms.Label();
			label9 = new System.Windows.Forms.Label();
			button2 = new System.Windows.Forms.Button();
			checkBox6 = new System.Windows.Forms.CheckBox();
			button3 = new System.Windows.Forms.Button();
			button4 = new System.Windows.Forms.Button();
			checkBox7 = new System.Windows.Forms.CheckBox();
			button5 = new System.Windows.Forms.Button();
			label10 = new System.Windows.Forms.Label();
			label11 = new System.Windows.Forms.Label();
			logLevelComboBox = new System.Windows.Forms.ComboBox();
			logLevelLabel = new System.Windows.Forms.Label();
			logEnabledCheckBox = new System.Windows.Forms.CheckBox();
			checkBox8 = new System.Windows.Forms.CheckBox();
			checkBox9 = new System.Windows.Forms.CheckBox();
			checkBox10 = new System.Windows.Forms.CheckBox();
			tabPage5 = new System.Windows.Forms.TabPage();
			textBox5 = new System.Windows.Forms.TextBox();
			label12 = new System.Windows.Forms.Label();
			checkBox11 = new System.Windows.Forms.CheckBox();
			checkBox12 = new System.Windows.Forms.CheckBox();
			checkBox13 = new System.Windows.Forms.CheckBox();
			checkBox14 = new System.Windows.Forms.CheckBox();
			checkBox15 = new System.Windows.Forms.CheckBox();
			tabPage4 = new System.Windows.Forms.TabPage();
			comboBox2 = new System.Windows.Forms.ComboBox();
			label13 = new System.Windows.Forms.Label();
			moveButton = new AlnoZa.Controls.IconButton();
			removeButton = new AlnoZa.Controls.IconButton();
			label14 = new System.Windows.Forms.Label();
			label15 = new System.Windows.Forms.Label();
			label16 = new System.Windows.Forms.Label();
			itemsListView = new System.Windows.Forms.ListView();
			columnHeader1 = new System.Windows.Forms.ColumnHeader();
			label17 = new System.Windows.Forms.Label();
			label18 = new System.Windows.Forms.Label();
			textBox6 = new System.Windows.Forms.TextBox();
			textBox7 = new System.Windows.Forms.TextBox();
			label19 = new System.Windows.Forms.Label();
			checkBox16 = new System.Windows.Forms.CheckBox();
			checkBox17 = new System.Windows.Forms.CheckBox();
			checkBox18 = new System.Windows.Forms.CheckBox();
			label20 = new System.Windows.Forms.Label();
			label21 = new System.Windows.Forms.Label();
			comboBox3 = new System.Windows.Forms.ComboBox();
			label22 = new System.Windows.Forms.Label();
			label23 = new System.Windows.Forms.Label();
			label24 = new System.Windows.Forms.Label();
			tabPage3 = new System.Windows.Forms.TabPage();
			checkBox19 = new System.Windows.Forms.CheckBox();
			checkBox20 = new System.Windows.Forms.CheckBox();
			checkBox21 = new System.Windows.Forms.CheckBox();
			comboBox4 = new System.Windows.Forms.ComboBox();
			numericUpDown1 = new System.Windows.Forms.NumericUpDown();
			checkBox22 = new System.Windows.Forms.CheckBox();
			formatCheckBox = new System.Windows.Forms.CheckBox();
			checkBox23 = new System.Windows.Forms.CheckBox();
			presetComboBox = new System.Windows.Forms.ComboBox();
			checkBox24 = new System.Windows.Forms.CheckBox();
			checkBox25 = new System.Windows.Forms.CheckBox();
			outputFolderTextBox = new System.Windows.Forms.TextBox();
			label25 = new System.Windows.Forms.Label();
			checkBox26 = new System.Windows.Forms.CheckBox();
			checkBox27 = new System.Windows.Forms.CheckBox();
			label26 = new System.Windows.Forms.Label();
			label27 = new System.Windows.Forms.Label();
			browseButton = new AlnoZa.Controls.SplitButton();
			tabPage2 = new System.Windows.Forms.TabPage();
			checkBox28 = new System.Windows.Forms.CheckBox();
			checkBox29 = new System.Windows.Forms.CheckBox();
			checkBox30 = new System.Windows.Forms.CheckBox();
			checkBox31 = new System.Windows.Forms.CheckBox();
			checkBox32 = new System.Windows.Forms.CheckBox();
			checkBox33 = new System.Windows.Forms.CheckBox();
			numericUpDown2 = new System.Windows.Forms.NumericUpDown();
			label28 = new System.Windows.Forms.Label();
			checkBox34 = new System.Windows.Forms.CheckBox();
			checkBox35 = new System.Windows.Forms.CheckBox();
			checkBox36 = new System.Windows.Forms.CheckBox();
			checkBox37 = new System.Windows.Forms.CheckBox();
			videoCheckBox = new System.Windows.Forms.CheckBox();
			audioCheckBox = new System.Windows.Forms.CheckBox();
			checkBox38 = new System.Windows.Forms.CheckBox();
			checkBox39 = new System.Windows.Forms.CheckBox();
			tabPage1 = new System.Windows.Forms.TabPage();
			numericUpDown3 = new System.Windows.Forms.NumericUpDown();
			label29 = new System.Windows.Forms.Label();
			panel1 = new System.Windows.Forms.Panel();
			checkForUpdatesCombo = new System.Windows.Forms.ComboBox();
			label30 = new System.Windows.Forms.Label();
			limitCheckBox = new System.Windows.Forms.CheckBox();
			label31 = new System.Windows.Forms.Label();
			AccelerateEncodingCheckBox = new System.Windows.Forms.CheckBox();
			StatusIconPictureBox = new System.Windows.Forms.PictureBox();
			AccelerationNoticeLink = new System.Windows.Forms.LinkLabel();
			GpuLogoPictureBox = new System.Windows.Forms.PictureBox();
			ConnectionCountUpDown = new System.Windows.Forms.NumericUpDown();
			limitLabel = new System.Windows.Forms.Label();
			activateButton = new System.Windows.Forms.Button();
			activationKeyTextBox = new System.Windows.Forms.TextBox();
			label32 = new System.Windows.Forms.Label();
			linkLabel3 = new System.Windows.Forms.LinkLabel();
			label33 = new System.Windows.Forms.Label();
			tabControl = new System.Windows.Forms.TabControl();
			tabPage8 = new System.Windows.Forms.TabPage();
			cookiePolicyCombo = new System.Windows.Forms.ComboBox();
			checkBox40 = new System.Windows.Forms.CheckBox();
			videoSiteCombo = new System.Windows.Forms.ComboBox();
			label34 = new System.Windows.Forms.Label();
			textBox8 = new System.Windows.Forms.TextBox();
			textBox9 = new System.Windows.Forms.TextBox();
			label35 = new System.Windows.Forms.Label();
			label36 = new System.Windows.Forms.Label();
			folderBrowser = new System.Windows.Forms.FolderBrowserDialog();
			outputFolderMenu.SuspendLayout();
			tabPage7.SuspendLayout();
			((ISupportInitialize)(AcceleratedConnectionCountUpDown)).BeginInit();
			tabPage6.SuspendLayout();
			tabPage5.SuspendLayout();
			tabPage4.SuspendLayout();
			tabPage3.SuspendLayout();
			((ISupportInitialize)(numericUpDown1)).BeginInit();
			tabPage2.SuspendLayout();
			((ISupportInitialize)(numericUpDown2)).BeginInit();
			tabPage1.SuspendLayout();
			((ISupportInitialize)(numericUpDown3)).BeginInit();
			panel1.SuspendLayout();
			((ISupportInitialize)(StatusIconPictureBox)).BeginInit();
			((ISupportInitialize)(GpuLogoPictureBox)).BeginInit();
			((ISupportInitialize)(ConnectionCountUpDown)).BeginInit();
			tabControl.SuspendLayout();
			tabPage8.SuspendLayout();
			this.SuspendLayout();
			// 
			// outputFolderMenu
			// 
			outputFolderMenu.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
				resetOutputFolderMenuItem});
			outputFolderMenu.Name = NativeInterop.GetResourceString(51378);
			resources.ApplyResources(outputFolderMenu, NativeInterop.GetResourceString(51426));
			// 
			// resetOutputFolderMenuItem
			// 
			resetOutputFolderMenuItem.Name = NativeInterop.GetResourceString(51474);
			resources.ApplyResources(resetOutputFolderMenuItem, NativeInterop.GetResourceString(51518));
			resetOutputFolderMenuItem.Click += new System.EventHandler(ResetOutputFolder);
			// 
			// okButton
			// 
			resources.ApplyResources(okButton, NativeInterop.GetResourceString(51562));
			okButton.Name = NativeInterop.GetResourceString(51576);
			okButton.UseVisualStyleBackColor = true;
			okButton.Click += new System.EventHandler(OkButtonClick);
			// 
			// cancelButton
			// 
			resources.ApplyResources(cancelButton, NativeInterop.GetResourceString(51590));
			cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			cancelButton.Name = NativeInterop.GetResourceString(51612);
			cancelButton.UseVisualStyleBackColor = true;
			cancelButton.Click += new System.EventHandler(CancelButtonClick);
			// 
			// linkLabel1
			// 
			linkLabel1.ActiveLinkColor = Color.FromArgb(17, 88, 206);
			resources.ApplyResources(linkLabel1, NativeInterop.GetResourceString(51634));
			linkLabel1.LinkColor = Color.FromArgb(17, 88, 206);
			linkLabel1.Name = NativeInterop.GetResourceString(51654);
			linkLabel1.TabStop = true;
			linkLabel1.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(LinkLabel1LinkClicked);
			// 
			// label1
			// 
			resources.ApplyResources(label1, NativeInterop.GetResourceString(51674));
			label1.Name = NativeInterop.GetResourceString(51708);
			// 
			// iconButton1
			// 
			iconButton1.AlternateState = false;
			resources.ApplyResources(iconButton1, NativeInterop.GetResourceString(51742));
			iconButton1.BackColor = Color.Transparent;
			iconButton1.DrawDownInPressedState = true;
			iconButton1.DrawFocusOnPressed = false;
			iconButton1.ForeColor = Color.FromArgb(17, 88, 206);
			iconButton1.HighlightColor = Color.Transparent;
			iconButton1.Highlighted = false;
			iconButton1.HoverColor = Color.Empty;
			iconButton1.ImageAlign = ContentAlignment.TopLeft;
			iconButton1.ImageSize = new Size(13, 15);
			iconButton1.Name = NativeInterop.GetResourceString(51778);
			iconButton1.TextAlign = ContentAlignment.MiddleLeft;
			iconButton1.TextHighlightColor = Color.White;
			iconButton1.TextHOffset = 6;
			iconButton1.TextVOffset = 1;
			iconButton1.Click += new System.EventHandler(IconButton1Click);
			// 
			// tabPage7
			// 
			tabPage7.Controls.Add(button1);
			tabPage7.Controls.Add(AcceleratedConnectionCountUpDown);
			tabPage7.Controls.Add(label2);
			tabPage7.Controls.Add(textBox1);
			tabPage7.Controls.Add(textBox2);
			tabPage7.Controls.Add(textBox3);
			tabPage7.Controls.Add(textBox4);
			tabPage7.Controls.Add(proxyCombo);
			tabPage7.Controls.Add(linkLabel2);
			tabPage7.Controls.Add(label3);
			tabPage7.Controls.Add(label4);
			tabPage7.Controls.Add(label5);
			tabPage7.Controls.Add(label6);
			resources.ApplyResources(tabPage7, NativeInterop.GetResourceString(51814));
			tabPage7.Name = NativeInterop.GetResourceString(51834);
			tabPage7.UseVisualStyleBackColor = true;
			// 
			// button1
			// 
			resources.ApplyResources(button1, NativeInterop.GetResourceString(51854));
			button1.Name = NativeInterop.GetResourceString(51900);
			button1.UseVisualStyleBackColor = true;
			button1.Click += new System.EventHandler(Button1Click);
			// 
			// AcceleratedConnectionCountUpDown
			// 
			resources.ApplyResources(AcceleratedConnectionCountUpDown, NativeInterop.GetResourceString(51946));
			AcceleratedConnectionCountUpDown.Maximum = new decimal(new int[] { 30, 0, 0, 0 });
			AcceleratedConnectionCountUpDown.Minimum = new decimal(new int[] { 1, 0, 0, 0 });
			AcceleratedConnectionCountUpDown.Name = NativeInterop.GetResourceString(52006);
			AcceleratedConnectionCountUpDown.Value = new decimal(new int[] { 3, 0, 0, 0 });
			// 
			// label2
			// 
			resources.ApplyResources(label2, NativeInterop.GetResourceString(52066));
			label2.Name = NativeInterop.GetResourceString(52120);
			// 
			// textBox1
			// 
			resources.ApplyResources(textBox1, NativeInterop.GetResourceString(52174));
			textBox1.Name = NativeInterop.GetResourceString(52210);
			// 
			// textBox2
			// 
			resources.ApplyResources(textBox2, NativeInterop.GetResourceString(52246));
			textBox2.Name = NativeInterop.GetResourceString(52274);
			// 
			// textBox3
			// 
			resources.ApplyResources(textBox3, NativeInterop.GetResourceString(52302));
			textBox3.Name = NativeInterop.GetResourceString(52336);
			// 
			// textBox4
			// 
			resources.ApplyResources(textBox4, NativeInterop.GetResourceString(52370));
			textBox4.Name = NativeInterop.GetResourceString(52398);
			// 
			// proxyCombo
			// 
			proxyCombo.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			proxyCombo.FormattingEnabled = true;
			resources.ApplyResources(proxyCombo, NativeInterop.GetResourceString(52426));
			proxyCombo.Name = NativeInterop.GetResourceString(52446);
			proxyCombo.SelectedIndexChanged += new System.EventHandler(OnActivationChanged);
			// 
			// linkLabel2
			// 
			linkLabel2.ActiveLinkColor = Color.FromArgb(17, 88, 206);
			resources.ApplyResources(linkLabel2, NativeInterop.GetResourceString(52466));
			linkLabel2.LinkColor = Color.FromArgb(17, 88, 206);
			linkLabel2.Name = NativeInterop.GetResourceString(52496);
			linkLabel2.TabStop = true;
			linkLabel2.UseCompatibleTextRendering = true;
			linkLabel2.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(LinkLabel2LinkClicked);
			// 
			// label3
			// 
			resources.ApplyResources(label3, NativeInterop.GetResourceString(52526));
			label3.Name = NativeInterop.GetResourceString(52552);
			// 
			// label4
			// 
			resources.ApplyResources(label4, NativeInterop.GetResourceString(52578));
			label4.Name = NativeInterop.GetResourceString(52604);
			// 
			// label5
			// 
			resources.ApplyResources(label5, NativeInterop.GetResourceString(52630));
			label5.Name = NativeInterop.GetResourceString(52654);
			// 
			// label6
			// 
			resources.ApplyResources(label6, NativeInterop.GetResourceString(52678));
			label6.Name = NativeInterop.GetResourceString(52696);
			// 
			// tabPage6
			// 
			tabPage6.Controls.Add(checkBox1);
			tabPage6.Controls.Add(checkBox2);
			tabPage6.Controls.Add(clearHistoryCombo);
			tabPage6.Controls.Add(label7);
			tabPage6.Controls.Add(checkBox3);
			tabPage6.Controls.Add(checkBox4);
			tabPage6.Controls.Add(checkBox5);
			tabPage6.Controls.Add(comboBox1);
			tabPage6.Controls.Add(label8);
			tabPage6.Controls.Add(label9);
			tabPage6.Controls.Add(button2);
			tabPage6.Controls.Add(checkBox6);
			tabPage6.Controls.Add(button3);
			tabPage6.Controls.Add(button4);
			tabPage6.Controls.Add(checkBox7);
			tabPage6.Controls.Add(button5);
			tabPage6.Controls.Add(label10);
			tabPage6.Controls.Add(label11);
			tabPage6.Controls.Add(logLevelComboBox);
			tabPage6.Controls.Add(logLevelLabel);
			tabPage6.Controls.Add(logEnabledCheckBox);
			tabPage6.Controls.Add(checkBox8);
			tabPage6.Controls.Add(checkBox9);
			tabPage6.Controls.Add(checkBox10);
			resources.ApplyResources(tabPage6, NativeInterop.GetResourceString(52714));
			tabPage6.Name = NativeInterop.GetResourceString(52740);
			tabPage6.UseVisualStyleBackColor = true;
			// 
			// checkBox1
			// 
			resources.ApplyResources(checkBox1, NativeInterop.GetResourceString(52766));
			checkBox1.Name = NativeInterop.GetResourceString(52828);
			checkBox1.UseVisualStyleBackColor = true;
			// 
			// checkBox2
			// 
			resources.ApplyResources(checkBox2, NativeInterop.GetResourceString(52890));
			checkBox2.Name = NativeInterop.GetResourceString(52932);
			checkBox2.UseVisualStyleBackColor = true;
			// 
			// clearHistoryCombo
			// 
			clearHistoryCombo.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			clearHistoryCombo.FormattingEnabled = true;
			resources.ApplyResources(clearHistoryCombo, NativeInterop.GetResourceString(52974));
			clearHistoryCombo.Name = NativeInterop.GetResourceString(53008);
			// 
			// label7
			// 
			resources.ApplyResources(label7, NativeInterop.GetResourceString(53042));
			label7.Name = NativeInterop.GetResourceString(53076);
			// 
			// checkBox3
			// 
			resources.ApplyResources(checkBox3, NativeInterop.GetResourceString(53110));
			checkBox3.Name = NativeInterop.GetResourceString(53128);
			checkBox3.UseVisualStyleBackColor = true;
			// 
			// checkBox4
			// 
			resources.ApplyResources(checkBox4, NativeInterop.GetResourceString(53146));
			checkBox4.Name = NativeInterop.GetResourceString(53184);
			checkBox4.UseVisualStyleBackColor = true;
			// 
			// checkBox5
			// 
			resources.ApplyResources(checkBox5, NativeInterop.GetResourceString(53222));
			checkBox5.Name = NativeInterop.GetResourceString(53244);
			checkBox5.UseVisualStyleBackColor = true;
			// 
			// comboBox1
			// 
			comboBox1.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			resources.ApplyResources(comboBox1, NativeInterop.GetResourceString(53266));
			comboBox1.FormattingEnabled = true;
			comboBox1.Name = NativeInterop.GetResourceString(53292);
			// 
			// label8
			// 
			resources.ApplyResources(label8, NativeInterop.GetResourceString(53318));
			label8.Name = NativeInterop.GetResourceString(53348);
			// 
			// label9
			// 
			label9.BackColor = Color.LightGray;
			resources.ApplyResources(label9, NativeInterop.GetResourceString(53378));
			label9.Name = NativeInterop.GetResourceString(53410);
			// 
			// button2
			// 
			resources.ApplyResources(button2, NativeInterop.GetResourceString(53442));
			button2.Name = NativeInterop.GetResourceString(53476);
			button2.UseVisualStyleBackColor = true;
			// 
			// checkBox6
			// 
			resources.ApplyResources(checkBox6, NativeInterop.GetResourceString(53510));
			checkBox6.Name = NativeInterop.GetResourceString(53552);
			checkBox6.UseVisualStyleBackColor = true;
			// 
			// button3
			// 
			resources.ApplyResources(button3, NativeInterop.GetResourceString(53594));
			button3.Name = NativeInterop.GetResourceString(53634);
			button3.UseVisualStyleBackColor = true;
			button3.Click += new System.EventHandler(Button3Click);
			// 
			// button4
			// 
			resources.ApplyResources(button4, NativeInterop.GetResourceString(53674));
			button4.Name = NativeInterop.GetResourceString(53710);
			button4.UseVisualStyleBackColor = true;
			button4.Click += new System.EventHandler(Button4Click);
			// 
			// checkBox7
			// 
			resources.ApplyResources(checkBox7, NativeInterop.GetResourceString(53746));
			checkBox7.Name = NativeInterop.GetResourceString(53804);
			checkBox7.UseVisualStyleBackColor = true;
			// 
			// button5
			// 
			resources.ApplyResources(button5, NativeInterop.GetResourceString(53862));
			button5.Name = NativeInterop.GetResourceString(53898);
			button5.UseVisualStyleBackColor = true;
			button5.Click += new System.EventHandler(Button5Click);
			// 
			// label10
			// 
			label10.BackColor = Color.LightGray;
			resources.ApplyResources(label10, NativeInterop.GetResourceString(53934));
			label10.Name = NativeInterop.GetResourceString(53950);
			// 
			// label11
			// 
			label11.BackColor = Color.LightGray;
			resources.ApplyResources(label11, NativeInterop.GetResourceString(53966));
			label11.Name = NativeInterop.GetResourceString(53998);
			// 
			// logLevelComboBox
			// 
			logLevelComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			logLevelComboBox.FormattingEnabled = true;
			resources.ApplyResources(logLevelComboBox, NativeInterop.GetResourceString(54030));
			logLevelComboBox.Name = NativeInterop.GetResourceString(54056);
			// 
			// logLevelLabel
			// 
			resources.ApplyResources(logLevelLabel, NativeInterop.GetResourceString(54082));
			logLevelLabel.Name = NativeInterop.GetResourceString(54112);
			// 
			// logEnabledCheckBox
			// 
			resources.ApplyResources(logEnabledCheckBox, NativeInterop.GetResourceString(54142));
			logEnabledCheckBox.Checked = true;
			logEnabledCheckBox.CheckState = System.Windows.Forms.CheckState.Checked;
			logEnabledCheckBox.Name = NativeInterop.GetResourceString(54186);
			logEnabledCheckBox.UseVisualStyleBackColor = true;
			logEnabledCheckBox.CheckedChanged += new System.EventHandler(RefreshLogSettings);
			// 
			// checkBox8
			// 
			resources.ApplyResources(checkBox8, NativeInterop.GetResourceString(54230));
			checkBox8.Name = NativeInterop.GetResourceString(54292);
			checkBox8.UseVisualStyleBackColor = true;
			// 
			// checkBox9
			// 
			resources.ApplyResources(checkBox9, NativeInterop.GetResourceString(54354));
			checkBox9.Name = NativeInterop.GetResourceString(54398);
			checkBox9.UseVisualStyleBackColor = true;
			// 
			// checkBox10
			// 
			resources.ApplyResources(checkBox10, NativeInterop.GetResourceString(54442));
			checkBox10.Name = NativeInterop.GetResourceString(54486);
			checkBox10.UseVisualStyleBackColor = true;
			// 
			// tabPage5
			// 
			tabPage5.Controls.Add(textBox5);
			tabPage5.Controls.Add(label12);
			tabPage5.Controls.Add(checkBox11);
			tabPage5.Controls.Add(checkBox12);
			tabPage5.Controls.Add(checkBox13);
			tabPage5.Controls.Add(checkBox14);
			tabPage5.Controls.Add(checkBox15);
			resources.ApplyResources(tabPage5, NativeInterop.GetResourceString(54530));
			tabPage5.Name = NativeInterop.GetResourceString(54548);
			tabPage5.UseVisualStyleBackColor = true;
			// 
			// textBox5
			// 
			resources.ApplyResources(textBox5, NativeInterop.GetResourceString(54566));
			textBox5.Name = NativeInterop.GetResourceString(54588);
			// 
			// label12
			// 
			resources.ApplyResources(label12, NativeInterop.GetResourceString(54610));
			label12.Name = NativeInterop.GetResourceString(54648);
			// 
			// checkBox11
			// 
			resources.ApplyResources(checkBox11, NativeInterop.GetResourceString(54686));
			checkBox11.Checked = true;
			checkBox11.CheckState = System.Windows.Forms.CheckState.Checked;
			checkBox11.Name = NativeInterop.GetResourceString(54714);
			checkBox11.UseVisualStyleBackColor = true;
			// 
			// checkBox12
			// 
			resources.ApplyResources(checkBox12, NativeInterop.GetResourceString(54742));
			checkBox12.Name = NativeInterop.GetResourceString(54774);
			checkBox12.UseVisualStyleBackColor = true;
			// 
			// checkBox13
			// 
			resources.ApplyResources(checkBox13, NativeInterop.GetResourceString(54806));
			checkBox13.Name = NativeInterop.GetResourceString(54838);
			checkBox13.UseVisualStyleBackColor = true;
			// 
			// checkBox14
			// 
			resources.ApplyResources(checkBox14, NativeInterop.GetResourceString(54870));
			checkBox14.Checked = true;
			checkBox14.CheckState = System.Windows.Forms.CheckState.Checked;
			checkBox14.Name = NativeInterop.GetResourceString(54898);
			checkBox14.UseVisualStyleBackColor = true;
			// 
			// checkBox15
			// 
			resources.ApplyResources(checkBox15, NativeInterop.GetResourceString(54926));
			checkBox15.Checked = true;
			checkBox15.CheckState = System.Windows.Forms.CheckState.Checked;
			checkBox15.Name = NativeInterop.GetResourceString(54954);
			checkBox15.UseVisualStyleBackColor = true;
			// 
			// tabPage4
			// 
			tabPage4.Controls.Add(comboBox2);
			tabPage4.Controls.Add(label13);
			tabPage4.Controls.Add(moveButton);
			tabPage4.Controls.Add(removeButton);
			tabPage4.Controls.Add(label14);
			tabPage4.Controls.Add(label15);
			tabPage4.Controls.Add(label16);
			tabPage4.Controls.Add(itemsListView);
			tabPage4.Controls.Add(label17);
			tabPage4.Controls.Add(label18);
			tabPage4.Controls.Add(textBox6);
			tabPage4.Controls.Add(textBox7);
			tabPage4.Controls.Add(label19);
			tabPage4.Controls.Add(checkBox16);
			tabPage4.Controls.Add(checkBox17);
			tabPage4.Controls.Add(checkBox18);
			tabPage4.Controls.Add(label20);
			tabPage4.Controls.Add(label21);
			tabPage4.Controls.Add(comboBox3);
			tabPage4.Controls.Add(label22);
			tabPage4.Controls.Add(label23);
			tabPage4.Controls.Add(label24);
			resources.ApplyResources(tabPage4, NativeInterop.GetResourceString(54982));
			tabPage4.Name = NativeInterop.GetResourceString(55008);
			tabPage4.UseVisualStyleBackColor = true;
			// 
			// comboBox2
			// 
			comboBox2.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			comboBox2.FormattingEnabled = true;
			resources.ApplyResources(comboBox2, NativeInterop.GetResourceString(55034));
			comboBox2.Name = NativeInterop.GetResourceString(55068);
			comboBox2.SelectedIndexChanged += new System.EventHandler(ComboBox2SelectedIndexChanged);
			// 
			// label13
			// 
			resources.ApplyResources(label13, NativeInterop.GetResourceString(55102));
			label13.Name = NativeInterop.GetResourceString(55132);
			// 
			// moveButton
			// 
			moveButton.AlternateState = false;
			moveButton.BackColor = Color.Transparent;
			moveButton.DrawFocusOnPressed = true;
			moveButton.Highlighted = false;
			moveButton.HoverColor = Color.Empty;
			moveButton.ImageSize = new Size(25, 22);
			resources.ApplyResources(moveButton, NativeInterop.GetResourceString(55162));
			moveButton.Name = NativeInterop.GetResourceString(55182);
			moveButton.TextHighlightColor = Color.Empty;
			moveButton.Click += new System.EventHandler(MoveSelectedItems);
			// 
			// removeButton
			// 
			removeButton.AlternateState = false;
			removeButton.BackColor = Color.Transparent;
			removeButton.DrawFocusOnPressed = true;
			removeButton.Highlighted = false;
			removeButton.HoverColor = Color.Empty;
			removeButton.ImageSize = new Size(25, 22);
			resources.ApplyResources(removeButton, NativeInterop.GetResourceString(55202));
			removeButton.Name = NativeInterop.GetResourceString(55218);
			removeButton.TextHighlightColor = Color.Empty;
			removeButton.Click += new System.EventHandler(RemoveSelectedItems);
			// 
			// label14
			// 
			label14.BackColor = Color.FromArgb(226, 227, 234);
			resources.ApplyResources(label14, NativeInterop.GetResourceString(55234));
			label14.Name = NativeInterop.GetResourceString(55266);
			// 
			// label15
			// 
			label15.BackColor = Color.FromArgb(226, 227, 234);
			resources.ApplyResources(label15, NativeInterop.GetResourceString(55298));
			label15.Name = NativeInterop.GetResourceString(55328);
			// 
			// label16
			// 
			label16.BackColor = Color.FromArgb(227, 233, 239);
			resources.ApplyResources(label16, NativeInterop.GetResourceString(55358));
			label16.Name = NativeInterop.GetResourceString(55388);
			// 
			// itemsListView
			// 
			itemsListView.CheckBoxes = true;
			itemsListView.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
				columnHeader1});
			resources.ApplyResources(itemsListView, NativeInterop.GetResourceString(55418));
			itemsListView.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.None;
			itemsListView.Items.AddRange(new System.Windows.Forms.ListViewItem[] {
				(System.Windows.Forms.ListViewItem)resources.GetObject(NativeInterop.GetResourceString(55440)),
				(System.Windows.Forms.ListViewItem)resources.GetObject(NativeInterop.GetResourceString(55474)),
				(System.Windows.Forms.ListViewItem)resources.GetObject(NativeInterop.GetResourceString(55510)),
				(System.Windows.Forms.ListViewItem)resources.GetObject(NativeInterop.GetResourceString(55546)),
				(System.Windows.Forms.ListViewItem)resources.GetObject(NativeInterop.GetResourceString(55582)),
				(System.Windows.Forms.ListViewItem)resources.GetObject(NativeInterop.GetResourceString(55618))});
			itemsListView.Name = NativeInterop.GetResourceString(55654);
			itemsListView.ShowGroups = false;
			itemsListView.UseCompatibleStateImageBehavior = false;
			itemsListView.View = System.Windows.Forms.View.Details;
			itemsListView.ItemChecked += new System.Windows.Forms.ItemCheckedEventHandler(ItemsListViewItemChecked);
			// 
			// columnHeader1
			// 
			resources.ApplyResources(columnHeader1, NativeInterop.GetResourceString(55676));
			// 
			// label17
			// 
			label17.BackColor = Color.FromArgb(171, 173, 179);
			resources.ApplyResources(label17, NativeInterop.GetResourceString(55706));
			label17.Name = NativeInterop.GetResourceString(55732);
			// 
			// label18
			// 
			label18.BackColor = Color.LightGray;
			label18.ForeColor = SystemColors.ControlText;
			resources.ApplyResources(label18, NativeInterop.GetResourceString(55758));
			label18.Name = NativeInterop.GetResourceString(55774);
			// 
			// textBox6
			// 
			resources.ApplyResources(textBox6, NativeInterop.GetResourceString(55790));
			textBox6.Name = NativeInterop.GetResourceString(55824);
			textBox6.TextChanged += new System.EventHandler(OnSettingChanged);
			// 
			// textBox7
			// 
			resources.ApplyResources(textBox7, NativeInterop.GetResourceString(55858));
			textBox7.Name = NativeInterop.GetResourceString(55890);
			textBox7.TextChanged += new System.EventHandler(OnSettingChanged);
			// 
			// label19
			// 
			resources.ApplyResources(label19, NativeInterop.GetResourceString(55922));
			label19.Name = NativeInterop.GetResourceString(55938);
			// 
			// checkBox16
			// 
			resources.ApplyResources(checkBox16, NativeInterop.GetResourceString(55954));
			checkBox16.Name = NativeInterop.GetResourceString(55992);
			checkBox16.UseVisualStyleBackColor = true;
			checkBox16.CheckedChanged += new System.EventHandler(OnSettingChanged);
			// 
			// checkBox17
			// 
			resources.ApplyResources(checkBox17, NativeInterop.GetResourceString(56030));
			checkBox17.Name = NativeInterop.GetResourceString(56070);
			checkBox17.UseVisualStyleBackColor = true;
			// 
			// checkBox18
			// 
			resources.ApplyResources(checkBox18, NativeInterop.GetResourceString(56110));
			checkBox18.Name = NativeInterop.GetResourceString(56146);
			checkBox18.UseVisualStyleBackColor = true;
			// 
			// label20
			// 
			resources.ApplyResources(label20, NativeInterop.GetResourceString(56182));
			label20.Name = NativeInterop.GetResourceString(56208);
			// 
			// label21
			// 
			resources.ApplyResources(label21, NativeInterop.GetResourceString(56234));
			label21.Name = NativeInterop.GetResourceString(56280);
			// 
			// comboBox3
			// 
			comboBox3.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			comboBox3.FormattingEnabled = true;
			resources.ApplyResources(comboBox3, NativeInterop.GetResourceString(56326));
			comboBox3.Name = NativeInterop.GetResourceString(56366);
			comboBox3.SelectedIndexChanged += new System.EventHandler(OnSettingChanged);
			// 
			// label22
			// 
			resources.ApplyResources(label22, NativeInterop.GetResourceString(56406));
			label22.Name = NativeInterop.GetResourceString(56442);
			// 
			// label23
			// 
			resources.ApplyResources(label23, NativeInterop.GetResourceString(56478));
			label23.Name = NativeInterop.GetResourceString(56512);
			// 
			// label24
			// 
			resources.ApplyResources(label24, NativeInterop.GetResourceString(56546));
			label24.Name = NativeInterop.GetResourceString(56586);
			// 
			// tabPage3
			// 
			tabPage3.Controls.Add(checkBox19);
			tabPage3.Controls.Add(checkBox20);
			tabPage3.Controls.Add(checkBox21);
			tabPage3.Controls.Add(comboBox4);
			tabPage3.Controls.Add(numericUpDown1);
			tabPage3.Controls.Add(checkBox22);
			tabPage3.Controls.Add(formatCheckBox);
			tabPage3.Controls.Add(checkBox23);
			tabPage3.Controls.Add(presetComboBox);
			tabPage3.Controls.Add(checkBox24);
			tabPage3.Controls.Add(checkBox25);
			tabPage3.Controls.Add(outputFolderTextBox);
			tabPage3.Controls.Add(label25);
			tabPage3.Controls.Add(checkBox26);
			tabPage3.Controls.Add(checkBox27);
			tabPage3.Controls.Add(label26);
			tabPage3.Controls.Add(label27);
			tabPage3.Controls.Add(browseButton);
			resources.ApplyResources(tabPage3, NativeInterop.GetResourceString(56626));
			tabPage3.Name = NativeInterop.GetResourceString(56648);
			tabPage3.UseVisualStyleBackColor = true;
			// 
			// checkBox19
			// 
			resources.ApplyResources(checkBox19, NativeInterop.GetResourceString(56670));
			checkBox19.Name = NativeInterop.GetResourceString(56698);
			checkBox19.UseVisualStyleBackColor = true;
			// 
			// checkBox20
			// 
			resources.ApplyResources(checkBox20, NativeInterop.GetResourceString(56726));
			checkBox20.Name = NativeInterop.GetResourceString(56770);
			checkBox20.UseVisualStyleBackColor = true;
			// 
			// checkBox21
			// 
			resources.ApplyResources(checkBox21, NativeInterop.GetResourceString(56814));
			checkBox21.Name = NativeInterop.GetResourceString(56870);
			checkBox21.UseVisualStyleBackColor = true;
			// 
			// comboBox4
			// 
			comboBox4.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			resources.ApplyResources(comboBox4, NativeInterop.GetResourceString(56926));
			comboBox4.FormattingEnabled = true;
			comboBox4.Name = NativeInterop.GetResourceString(56968);
			comboBox4.SelectedIndexChanged += new System.EventHandler(ComboBox4SelectedIndexChanged);
			// 
			// numericUpDown1
			// 
			resources.ApplyResources(numericUpDown1, NativeInterop.GetResourceString(57010));
			numericUpDown1.Minimum = new decimal(new int[] { 1, 0, 0, 0 });
			numericUpDown1.Name = NativeInterop.GetResourceString(57044);
			numericUpDown1.Value = new decimal(new int[] { 64, 0, 0, 0 });
			// 
			// checkBox22
			// 
			resources.ApplyResources(checkBox22, NativeInterop.GetResourceString(57078));
			checkBox22.Name = NativeInterop.GetResourceString(57116);
			checkBox22.UseVisualStyleBackColor = true;
			checkBox22.CheckedChanged += new System.EventHandler(CheckBox22CheckedChanged);
			// 
			// formatCheckBox
			// 
			resources.ApplyResources(formatCheckBox, NativeInterop.GetResourceString(57154));
			formatCheckBox.Name = NativeInterop.GetResourceString(57182);
			formatCheckBox.UseVisualStyleBackColor = true;
			// 
			// checkBox23
			// 
			resources.ApplyResources(checkBox23, NativeInterop.GetResourceString(57210));
			checkBox23.Name = NativeInterop.GetResourceString(57246);
			checkBox23.UseVisualStyleBackColor = true;
			// 
			// presetComboBox
			// 
			presetComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			resources.ApplyResources(presetComboBox, NativeInterop.GetResourceString(57282));
			presetComboBox.FormattingEnabled = true;
			presetComboBox.Name = NativeInterop.GetResourceString(57340);
			presetComboBox.SelectedIndexChanged += new System.EventHandler(UpdateFormatLabel);
			// 
			// checkBox24
			// 
			resources.ApplyResources(checkBox24, NativeInterop.GetResourceString(57398));
			checkBox24.Name = NativeInterop.GetResourceString(57434);
			checkBox24.UseVisualStyleBackColor = true;
			checkBox24.CheckedChanged += new System.EventHandler(CheckBox24CheckedChanged);
			// 
			// checkBox25
			// 
			resources.ApplyResources(checkBox25, NativeInterop.GetResourceString(57470));
			checkBox25.Name = NativeInterop.GetResourceString(57524);
			checkBox25.UseVisualStyleBackColor = true;
			// 
			// outputFolderTextBox
			// 
			resources.ApplyResources(outputFolderTextBox, NativeInterop.GetResourceString(57578));
			outputFolderTextBox.Name = NativeInterop.GetResourceString(57612);
			// 
			// label25
			// 
			resources.ApplyResources(label25, NativeInterop.GetResourceString(57646));
			label25.Name = NativeInterop.GetResourceString(57684);
			// 
			// checkBox26
			// 
			resources.ApplyResources(checkBox26, NativeInterop.GetResourceString(57722));
			checkBox26.Name = NativeInterop.GetResourceString(57772);
			checkBox26.UseVisualStyleBackColor = true;
			checkBox26.CheckedChanged += new System.EventHandler(CheckBox26CheckedChanged);
			// 
			// checkBox27
			// 
			resources.ApplyResources(checkBox27, NativeInterop.GetResourceString(57822));
			checkBox27.Name = NativeInterop.GetResourceString(57854);
			checkBox27.UseVisualStyleBackColor = true;
			// 
			// label26
			// 
			label26.BackColor = Color.LightGray;
			label26.ForeColor = SystemColors.ControlText;
			resources.ApplyResources(label26, NativeInterop.GetResourceString(57886));
			label26.Name = NativeInterop.GetResourceString(57918);
			// 
			// label27
			// 
			resources.ApplyResources(label27, NativeInterop.GetResourceString(57950));
			label27.Name = NativeInterop.GetResourceString(57992);
			// 
			// browseButton
			// 
			resources.ApplyResources(browseButton, NativeInterop.GetResourceString(58034));
			browseButton.ContextMenuStrip = outputFolderMenu;
			browseButton.Name = NativeInterop.GetResourceString(58062);
			browseButton.SplitMenuStrip = outputFolderMenu;
			browseButton.UseVisualStyleBackColor = true;
			browseButton.Click += new System.EventHandler(BrowseOutputFolder);
			// 
			// tabPage2
			// 
			tabPage2.BackColor = Color.Transparent;
			tabPage2.Controls.Add(checkBox28);
			tabPage2.Controls.Add(checkBox29);
			tabPage2.Controls.Add(checkBox30);
			tabPage2.Controls.Add(checkBox31);
			tabPage2.Controls.Add(checkBox32);
			tabPage2.Controls.Add(checkBox33);
			tabPage2.Controls.Add(numericUpDown2);
			tabPage2.Controls.Add(label28);
			tabPage2.Controls.Add(checkBox34);
			tabPage2.Controls.Add(checkBox35);
			tabPage2.Controls.Add(checkBox36);
			tabPage2.Controls.Add(checkBox37);
			tabPage2.Controls.Add(videoCheckBox);
			tabPage2.Controls.Add(audioCheckBox);
			tabPage2.Controls.Add(checkBox38);
			tabPage2.Controls.Add(checkBox39);
			resources.ApplyResources(tabPage2, NativeInterop.GetResourceString(58090));
			tabPage2.Name = NativeInterop.GetResourceString(58114);
			tabPage2.UseVisualStyleBackColor = true;
			// 
			// checkBox28
			// 
			resources.ApplyResources(checkBox28, NativeInterop.GetResourceString(58138));
			checkBox28.Name = NativeInterop.GetResourceString(58172);
			checkBox28.UseVisualStyleBackColor = true;
			// 
			// checkBox29
			// 
			resources.ApplyResources(checkBox29, NativeInterop.GetResourceString(58206));
			checkBox29.Name = NativeInterop.GetResourceString(58262);
			checkBox29.UseVisualStyleBackColor = true;
			// 
			// checkBox30
			// 
			resources.ApplyResources(checkBox30, NativeInterop.GetResourceString(58318));
			checkBox30.Name = NativeInterop.GetResourceString(58344);
			checkBox30.UseVisualStyleBackColor = true;
			// 
			// checkBox31
			// 
			resources.ApplyResources(checkBox31, NativeInterop.GetResourceString(58370));
			checkBox31.Name = NativeInterop.GetResourceString(58412);
			checkBox31.UseVisualStyleBackColor = true;
			// 
			// checkBox32
			// 
			resources.ApplyResources(checkBox32, NativeInterop.GetResourceString(58454));
			checkBox32.Name = NativeInterop.GetResourceString(58510);
			checkBox32.UseVisualStyleBackColor = true;
			// 
			// checkBox33
			// 
			resources.ApplyResources(checkBox33, NativeInterop.GetResourceString(58566));
			checkBox33.Name = NativeInterop.GetResourceString(58604);
			checkBox33.UseVisualStyleBackColor = true;
			// 
			// numericUpDown2
			// 
			resources.ApplyResources(numericUpDown2, NativeInterop.GetResourceString(58642));
			numericUpDown2.Maximum = new decimal(new int[] { 100000, 0, 0, 0 });
			numericUpDown2.Minimum = new decimal(new int[] { 100, 0, 0, 0 });
			numericUpDown2.Name = NativeInterop.GetResourceString(58700);
			numericUpDown2.Value = new decimal(new int[] { 3000, 0, 0, 0 });
			// 
			// label28
			// 
			resources.ApplyResources(label28, NativeInterop.GetResourceString(58758));
			label28.Name = NativeInterop.GetResourceString(58816);
			// 
			// checkBox34
			// 
			resources.ApplyResources(checkBox34, NativeInterop.GetResourceString(58874));
			checkBox34.Name = NativeInterop.GetResourceString(58944);
			checkBox34.UseVisualStyleBackColor = true;
			// 
			// checkBox35
			// 
			resources.ApplyResources(checkBox35, NativeInterop.GetResourceString(59014));
			checkBox35.Name = NativeInterop.GetResourceString(59048);
			checkBox35.UseVisualStyleBackColor = true;
			// 
			// checkBox36
			// 
			resources.ApplyResources(checkBox36, NativeInterop.GetResourceString(59082));
			checkBox36.Name = NativeInterop.GetResourceString(59158);
			checkBox36.UseVisualStyleBackColor = true;
			// 
			// checkBox37
			// 
			resources.ApplyResources(checkBox37, NativeInterop.GetResourceString(59234));
			checkBox37.Name = NativeInterop.GetResourceString(59296);
			checkBox37.UseVisualStyleBackColor = true;
			// 
			// videoCheckBox
			// 
			resources.ApplyResources(videoCheckBox, NativeInterop.GetResourceString(59358));
			videoCheckBox.Checked = true;
			videoCheckBox.CheckState = System.Windows.Forms.CheckState.Checked;
			videoCheckBox.Name = NativeInterop.GetResourceString(59382);
			videoCheckBox.UseVisualStyleBackColor = true;
			videoCheckBox.Click += new System.EventHandler(UpdateCombinedCheck);
			// 
			// audioCheckBox
			// 
			resources.ApplyResources(audioCheckBox, NativeInterop.GetResourceString(59406));
			audioCheckBox.Checked = true;
			audioCheckBox.CheckState = System.Windows.Forms.CheckState.Checked;
			audioCheckBox.Name = NativeInterop.GetResourceString(59420);
			audioCheckBox.UseVisualStyleBackColor = true;
			audioCheckBox.Click += new System.EventHandler(UpdateCombinedCheck);
			// 
			// checkBox38
			// 
			resources.ApplyResources(checkBox38, NativeInterop.GetResourceString(59434));
			checkBox38.Name = NativeInterop.GetResourceString(59486);
			checkBox38.UseVisualStyleBackColor = true;
			checkBox38.Click += new System.EventHandler(UpdateSubOptionsEnabled);
			// 
			// checkBox39
			// 
			resources.ApplyResources(checkBox39, NativeInterop.GetResourceString(59538));
			checkBox39.Name = NativeInterop.GetResourceString(59580);
			checkBox39.UseVisualStyleBackColor = true;
			// 
			// tabPage1
			// 
			tabPage1.BackColor = Color.Transparent;
			tabPage1.Controls.Add(numericUpDown3);
			tabPage1.Controls.Add(label29);
			tabPage1.Controls.Add(panel1);
			tabPage1.Controls.Add(activateButton);
			tabPage1.Controls.Add(activationKeyTextBox);
			tabPage1.Controls.Add(label32);
			tabPage1.Controls.Add(linkLabel3);
			tabPage1.Controls.Add(label33);
			resources.ApplyResources(tabPage1, NativeInterop.GetResourceString(59622));
			tabPage1.Name = NativeInterop.GetResourceString(59656);
			tabPage1.UseVisualStyleBackColor = true;
			// 
			// numericUpDown3
			// 
			resources.ApplyResources(numericUpDown3, NativeInterop.GetResourceString(59690));
			numericUpDown3.Maximum = new decimal(new int[] { 500, 0, 0, 0 });
			numericUpDown3.Name = NativeInterop.GetResourceString(59726);
			numericUpDown3.Value = new decimal(new int[] { 500, 0, 0, 0 });
			// 
			// label29
			// 
			resources.ApplyResources(label29, NativeInterop.GetResourceString(59762));
			label29.Name = NativeInterop.GetResourceString(59798);
			// 
			// panel1
			// 
			panel1.Controls.Add(checkForUpdatesCombo);
			panel1.Controls.Add(label30);
			panel1.Controls.Add(limitCheckBox);
			panel1.Controls.Add(label31);
			panel1.Controls.Add(AccelerateEncodingCheckBox);
			panel1.Controls.Add(StatusIconPictureBox);
			panel1.Controls.Add(AccelerationNoticeLink);
			panel1.Controls.Add(GpuLogoPictureBox);
			panel1.Controls.Add(ConnectionCountUpDown);
			panel1.Controls.Add(limitLabel);
			resources.ApplyResources(panel1, NativeInterop.GetResourceString(59834));
			panel1.Name = NativeInterop.GetResourceString(59868);
			// 
			// checkForUpdatesCombo
			// 
			checkForUpdatesCombo.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			resources.ApplyResources(checkForUpdatesCombo, NativeInterop.GetResourceString(59902));
			checkForUpdatesCombo.FormattingEnabled = true;
			checkForUpdatesCombo.Name = NativeInterop.GetResourceString(59926);
			checkForUpdatesCombo.SelectedIndexChanged += new System.EventHandler(CheckForUpdatesComboSelectedIndexChanged);
			// 
			// label30
			// 
			resources.ApplyResources(label30, NativeInterop.GetResourceString(59950));
			label30.Name = NativeInterop.GetResourceString(59974);
			// 
			// limitCheckBox
			// 
			resources.ApplyResources(limitCheckBox, NativeInterop.GetResourceString(59998));
			limitCheckBox.Checked = true;
			limitCheckBox.CheckState = System.Windows.Forms.CheckState.Checked;
			limitCheckBox.Name = NativeInterop.GetResourceString(60040);
			limitCheckBox.UseVisualStyleBackColor = true;
			limitCheckBox.CheckedChanged += new System.EventHandler(LimitCheckChanged);
			// 
			// label31
			// 
			label31.BackColor = Color.LightGray;
			label31.ForeColor = SystemColors.ControlText;
			resources.ApplyResources(label31, NativeInterop.GetResourceString(60082));
			label31.Name = NativeInterop.GetResourceString(60098);
			// 
			// AccelerateEncodingCheckBox
			// 
			resources.ApplyResources(AccelerateEncodingCheckBox, NativeInterop.GetResourceString(60114));
			AccelerateEncodingCheckBox.Checked = true;
			AccelerateEncodingCheckBox.CheckState = System.Windows.Forms.CheckState.Checked;
			AccelerateEncodingCheckBox.Name = NativeInterop.GetResourceString(60160);
			AccelerateEncodingCheckBox.UseVisualStyleBackColor = true;
			// 
			// StatusIconPictureBox
			// 
			resources.ApplyResources(StatusIconPictureBox, NativeInterop.GetResourceString(60206));
			StatusIconPictureBox.Cursor = System.Windows.Forms.Cursors.Hand;
			StatusIconPictureBox.Name = NativeInterop.GetResourceString(60240);
			StatusIconPictureBox.TabStop = false;
			StatusIconPictureBox.Click += new System.EventHandler(OpenTranscoderHelp);
			// 
			// AccelerationNoticeLink
			// 
			AccelerationNoticeLink.ActiveLinkColor = Color.FromArgb(17, 88, 206);
			resources.ApplyResources(AccelerationNoticeLink, NativeInterop.GetResourceString(60274));
			AccelerationNoticeLink.LinkColor = Color.FromArgb(17, 88, 206);
			AccelerationNoticeLink.Name = NativeInterop.GetResourceString(60296);
			AccelerationNoticeLink.TabStop = true;
			AccelerationNoticeLink.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(AccelerationNoticeLinkLinkClicked);
			// 
			// GpuLogoPictureBox
			// 
			resources.ApplyResources(GpuLogoPictureBox, NativeInterop.GetResourceString(60318));
			GpuLogoPictureBox.Name = NativeInterop.GetResourceString(60362);
			GpuLogoPictureBox.TabStop = false;
			// 
			// ConnectionCountUpDown
			// 
			resources.ApplyResources(ConnectionCountUpDown, NativeInterop.GetResourceString(60406));
			ConnectionCountUpDown.Maximum = new decimal(new int[] { 1000, 0, 0, 0 });
			ConnectionCountUpDown.Minimum = new decimal(new int[] { 1, 0, 0, 0 });
			ConnectionCountUpDown.Name = NativeInterop.GetResourceString(60454);
			ConnectionCountUpDown.Value = new decimal(new int[] { 1, 0, 0, 0 });
			ConnectionCountUpDown.ValueChanged += new System.EventHandler(ConnectionCountUpDownValueChanged);
			// 
			// limitLabel
			// 
			resources.ApplyResources(limitLabel, NativeInterop.GetResourceString(60502));
			limitLabel.Name = NativeInterop.GetResourceString(60550);
			// 
			// activateButton
			// 
			resources.ApplyResources(activateButton, NativeInterop.GetResourceString(60598));
			activateButton.Name = NativeInterop.GetResourceString(60646);
			activateButton.UseVisualStyleBackColor = true;
			activateButton.Click += new System.EventHandler(ActivateButtonClick);
			// 
			// activationKeyTextBox
			// 
			resources.ApplyResources(activationKeyTextBox, NativeInterop.GetResourceString(60694));
			activationKeyTextBox.Name = NativeInterop.GetResourceString(60734);
			// 
			// label32
			// 
			resources.ApplyResources(label32, NativeInterop.GetResourceString(60774));
			label32.BackColor = Color.Transparent;
			label32.Name = NativeInterop.GetResourceString(60804);
			// 
			// linkLabel3
			// 
			linkLabel3.ActiveLinkColor = Color.FromArgb(17, 88, 206);
			resources.ApplyResources(linkLabel3, NativeInterop.GetResourceString(60834));
			linkLabel3.LinkColor = Color.FromArgb(17, 88, 206);
			linkLabel3.Name = NativeInterop.GetResourceString(60876);
			linkLabel3.TabStop = true;
			linkLabel3.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(HandleLinkClicked);
			// 
			// label33
			// 
			resources.ApplyResources(label33, NativeInterop.GetResourceString(60918));
			label33.Name = NativeInterop.GetResourceString(60980);
			// 
			// tabControl
			// 
			resources.ApplyResources(tabControl, NativeInterop.GetResourceString(61042));
			tabControl.Controls.Add(tabPage1);
			tabControl.Controls.Add(tabPage2);
			tabControl.Controls.Add(tabPage3);
			tabControl.Controls.Add(tabPage4);
			tabControl.Controls.Add(tabPage5);
			tabControl.Controls.Add(tabPage6);
			tabControl.Controls.Add(tabPage7);
			tabControl.Controls.Add(tabPage8);
			tabControl.HotTrack = true;
			tabControl.Name = NativeInterop.GetResourceString(61066);
			tabControl.SelectedIndex = 0;
			// 
			// tabPage8
			// 
			tabPage8.Controls.Add(cookiePolicyCombo);
			tabPage8.Controls.Add(checkBox40);
			tabPage8.Controls.Add(videoSiteCombo);
			tabPage8.Controls.Add(label34);
			tabPage8.Controls.Add(textBox8);
			tabPage8.Controls.Add(textBox9);
			tabPage8.Controls.Add(label35);
			tabPage8.Controls.Add(label36);
			resources.ApplyResources(tabPage8, NativeInterop.GetResourceString(61090));
			tabPage8.Name = NativeInterop.GetResourceString(61114);
			tabPage8.UseVisualStyleBackColor = true;
			// 
			// cookiePolicyCombo
			// 
			cookiePolicyCombo.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			cookiePolicyCombo.FormattingEnabled = true;
			resources.ApplyResources(cookiePolicyCombo, NativeInterop.GetResourceString(61138));
			cookiePolicyCombo.Name = NativeInterop.GetResourceString(61164);
			// 
			// checkBox40
			// 
			resources.ApplyResources(checkBox40, NativeInterop.GetResourceString(61190));
			checkBox40.Name = NativeInterop.GetResourceString(61220);
			checkBox40.UseVisualStyleBackColor = true;
			// 
			// videoSiteCombo
			// 
			videoSiteCombo.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			videoSiteCombo.FormattingEnabled = true;
			resources.ApplyResources(videoSiteCombo, NativeInterop.GetResourceString(61250));
			videoSiteCombo.Name = NativeInterop.GetResourceString(61276);
			// 
			// label34
			// 
			resources.ApplyResources(label34, NativeInterop.GetResourceString(61302));
			label34.Name = NativeInterop.GetResourceString(61338);
			// 
			// textBox8
			// 
			resources.ApplyResources(textBox8, NativeInterop.GetResourceString(61374));
			textBox8.Name = NativeInterop.GetResourceString(61410);
			// 
			// textBox9
			// 
			resources.ApplyResources(textBox9, NativeInterop.GetResourceString(61446));
			textBox9.Name = NativeInterop.GetResourceString(61486);
			// 
			// label35
			// 
			resources.ApplyResources(label35, NativeInterop.GetResourceString(61526));
			label35.Name = NativeInterop.GetResourceString(61562);
			// 
			// label36
			// 
			resources.ApplyResources(label36, NativeInterop.GetResourceString(61598));
			label36.Name = NativeInterop.GetResourceString(61632);
			// 
			// OptionsForm
			// 
			this.AcceptButton = okButton;
			resources.ApplyResources(this, NativeInterop.GetResourceString(61666));
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.CancelButton = cancelButton;
			this.Controls.Add(iconButton1);
			this.Controls.Add(linkLabel1);
			this.Controls.Add(label1);
			this.Controls.Add(cancelButton);
			this.Controls.Add(okButton);
			this.Controls.Add(tabControl);
			this.KeyPreview = true;
			this.MinimizeBox = false;
			this.Name = NativeInterop.GetResourceString(61680);
			this.ShowInTaskbar = false;
			this.Activated += new System.EventHandler(OptionsFormActivated);
			this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(OptionsFormClosing);
			this.Load += new System.EventHandler(OptionsFormLoad);
			this.Shown += new System.EventHandler(OptionsFormShown);
			this.KeyUp += new System.Windows.Forms.KeyEventHandler(OptionsFormKeyUp);
			outputFolderMenu.ResumeLayout(false);
			tabPage7.ResumeLayout(false);
			tabPage7.PerformLayout();
			((ISupportInitialize)(AcceleratedConnectionCountUpDown)).EndInit();
			tabPage6.ResumeLayout(false);
			tabPage6.PerformLayout();
			tabPage5.ResumeLayout(false);
			tabPage5.PerformLayout();
			tabPage4.ResumeLayout(false);
			tabPage4.PerformLayout();
			tabPage3.ResumeLayout(false);
			tabPage3.PerformLayout();
			((ISupportInitialize)(numericUpDown1)).EndInit();
			tabPage2.ResumeLayout(false);
			tabPage2.PerformLayout();
			((ISupportInitialize)(numericUpDown2)).EndInit();
			tabPage1.ResumeLayout(false);
			tabPage1.PerformLayout();
			((ISupportInitialize)(numericUpDown3)).EndInit();
			panel1.ResumeLayout(false);
			panel1.PerformLayout();
			((ISupportInitialize)(StatusIconPictureBox)).EndInit();
			((ISupportInitialize)(GpuLogoPictureBox)).EndInit();
			((ISupportInitialize)(ConnectionCountUpDown)).EndInit();
			tabControl.ResumeLayout(false);
			tabPage8.ResumeLayout(false);
			tabPage8.PerformLayout();
			this.ResumeLayout(false);
			this.PerformLayout();
		}
	}
}
