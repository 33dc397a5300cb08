/*
 * A Windows Forms window that collects .wav paths into a multi-select list and, once the user
 * picks an output folder, converts each selected file to a .tw file through the native Wav2Tw
 * call. Importing appends paths, and the select-all button and Delete key change the list while
 * the label tracks the selection count. The save button stores the chosen folder in path before
 * StartConvet runs, because ConvetItem reads it to build each output name. Conversion runs
 * synchronously on the UI thread, and the buttons stay disabled until StopConvet re-enables them.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Text.RegularExpressions;

namespace TWConvertor {
    public class Main : Form {
        string[] fnames;
        string path; //生成语音盒的文件夹

        int count; //记录正在处理的数目

        object lockobj = new object(); //用于线程锁

        /// <summary>
        /// Group 2 captures the text between the last slash or backslash and the .wav extension, so
        /// C:\audio\a.wav gives a, which is written as a.tw in the chosen folder.
        /// </summary>
        string filereg = @"^(.*[\\/])?(.+)\.wav$"; //获得文件名，将在所选目录生成文件，不创建子目录

        private System.ComponentModel.IContainer components = null;
        private ListBox lst;
        private Button btn_OF;
        private Button btn_ST;
        private Button btn_SA;
        private Label lb_count;
        private ProgressBar pb;

        public Main() {
            InitializeComponent();
        }

        private void Form1_Load(object sender, EventArgs e) {
        }

        private void btn_OF_Click(object sender, EventArgs e) {
            using (OpenFileDialog OFD = new OpenFileDialog()) {
                OFD.RestoreDirectory = true;
                OFD.Multiselect = true;
                OFD.Filter = "语音文件(*.wav)|*.wav";
                if (OFD.ShowDialog() == DialogResult.OK) {
                    // Items are appended, so earlier imports stay in the list and the same path
                    // can appear twice.
                    fnames = OFD.FileNames;

                    for (int i = 0; i < fnames.Length; i++) {
                        lst.Items.Add(fnames[i]);
                    }
                }
            }
        }

        //全选
        private void btn_SA_Click(object sender, EventArgs e) {
            // Each index is selected in turn in the MultiExtended list to select every item, and
            // each change raises the event that updates the count label.
            for (int i = 0; i < lst.Items.Count; i++) {
                lst.SelectedIndex = i;
            }
            lst.Focus();
        }

       //当选择数目改变时触发此事件
        private void lb_Change(object sender, EventArgs e) {
            lb_count.Text = "已经选择了" + lst.SelectedItems.Count.ToString() + "个文件";
        }

        //按Del键时删除被选择的项
        private void dlt(object sender, PreviewKeyDownEventArgs e) {
            if (e.KeyCode == Keys.Delete && lst.SelectedItems.Count > 0) {
                // The selection is copied to an array first, because removing items changes the
                // live SelectedItems collection being iterated.
                object[] selobjs = new object[lst.SelectedItems.Count];
                lst.SelectedItems.CopyTo(selobjs, 0);
                foreach (object obj in selobjs) {
                    lst.Items.Remove(obj);
                }
                selobjs = null;
            }
            else {
                lst.Focus();
            }
        }
        /// <summary>
        /// 开始转换
        /// </summary>

        private void btn_ST_Click(object sender, EventArgs e) {
            // Only the selected items are converted, not the whole list.
            if (lst.SelectedItems.Count == 0) {
                MessageBox.Show("请选择至少一个文件");
                return;
            }

            using (FolderBrowserDialog FBD = new FolderBrowserDialog()) {
                if (FBD.ShowDialog() == DialogResult.OK) {
                    btn_SA.Enabled = false;
                    btn_OF.Enabled = false;
                    btn_ST.Enabled = false;
                    path = FBD.SelectedPath;
                    StartConvet();

                    // This runs only after every conversion has finished, since StartConvet blocks
                    // until then.
                    lst.ClearSelected();
                }
            }
        }
        /// <summary>
        /// 开始转换
        /// </summary>
        private void StartConvet()
        {
            count = 0;
            for (int i = 0; i < lst.SelectedItems.Count; i++) {
                string wav = lst.SelectedItems[i].ToString();
                count++;
                ConvetItem(wav);
            }
            StopConvet();
            MessageBox.Show("已完成");   

        }
        /// <summary>
        /// 恢复按钮原状
        /// </summary>
        private void StopConvet() {
            pb.Hide();
            btn_SA.Enabled = true;
            btn_OF.Enabled = true;
            btn_ST.Enabled = true;
        }

        private void ConvetItem(object item) {
            lock (lockobj) {
                string wav = item.ToString();
                try {
                    // With the pattern above, only the file's base name is kept, so the output
                    // goes straight into the chosen folder with no subfolders.
                    string savename = Regex.Match(wav, filereg, RegexOptions.IgnoreCase).Groups[2].Value;
                    savename = System.IO.Path.Combine(path, savename + ".tw");
                    TWACMDll.Wav2Tw(wav, savename);

                }
                catch(Exception ex) {
                    // A failure on one file is shown here, and the loop in StartConvet then moves
                    // on to the next file.
                    MessageBox.Show(ex.ToString(), "SpeechApp", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                }
            }
        }

        protected override void Dispose(bool disposing) {
            if (disposing && (components != null)) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent() {
            this.lst = new System.Windows.Forms.ListBox();
            this.btn_OF = new System.Windows.Forms.Button();
            this.btn_ST = new System.Windows.Forms.Button();
            this.btn_SA = new System.Windows.Forms.Button();
            this.lb_count = new System.Windows.Forms.Label();
            this.pb = new System.Windows.Forms.ProgressBar();
            this.SuspendLayout();
            // 
            // lst
            // 
            this.lst.AllowDrop = true;
            this.lst.BackColor = System.Drawing.SystemColors.InactiveBorder;
            this.lst.FormattingEnabled = true;
            this.lst.ItemHeight = 12;
            this.lst.Location = new System.Drawing.Point(23, 85);
            this.lst.Name = "lst";
            this.lst.SelectionMode = System.Windows.Forms.SelectionMode.MultiExtended;
            this.lst.Size = new System.Drawing.Size(300, 184);
            this.lst.TabIndex = 0;
            this.lst.SelectedIndexChanged += new System.EventHandler(this.lb_Change);
            this.lst.PreviewKeyDown += new System.Windows.Forms.PreviewKeyDownEventHandler(this.dlt);
            // 
            // btn_OF
            // 
            this.btn_OF.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.btn_OF.Location = new System.Drawing.Point(28, 20);
            this.btn_OF.Name = "btn_OF";
            this.btn_OF.Size = new System.Drawing.Size(60, 24);
            this.btn_OF.TabIndex = 1;
            this.btn_OF.Text = "导入";
            this.btn_OF.UseVisualStyleBackColor = true;
            this.btn_OF.Click += new System.EventHandler(this.btn_OF_Click);
            // 
            // btn_ST
            // 
            this.btn_ST.BackColor = System.Drawing.SystemColors.ControlLightLight;
            this.btn_ST.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.btn_ST.Location = new System.Drawing.Point(247, 20);
            this.btn_ST.Name = "btn_ST";
            this.btn_ST.Size = new System.Drawing.Size(60, 24);
            this.btn_ST.TabIndex = 4;
            this.btn_ST.Text = "保存";
            this.btn_ST.UseVisualStyleBackColor = false;
            this.btn_ST.Click += new System.EventHandler(this.btn_ST_Click);
            // 
            // btn_SA
            // 
            this.btn_SA.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.btn_SA.Location = new System.Drawing.Point(135, 20);
            this.btn_SA.Name = "btn_SA";
            this.btn_SA.Size = new System.Drawing.Size(60, 24);
            this.btn_SA.TabIndex = 2;
            this.btn_SA.Text = "全选";
            this.btn_SA.UseVisualStyleBackColor = true;
            this.btn_SA.Click += new System.EventHandler(this.btn_SA_Click);
            // 
            // lb_count
            // 
            this.lb_count.AutoSize = true;
            this.lb_count.ImageAlign = System.Drawing.ContentAlignment.TopCenter;
            this.lb_count.Location = new System.Drawing.Point(21, 283);
            this.lb_count.Name = "lb_count";
            this.lb_count.Size = new System.Drawing.Size(107, 12);
            this.lb_count.TabIndex = 6;
            this.lb_count.Text = "已经选择了0个文件";
            // 
            // pb
            // 
            this.pb.Location = new System.Drawing.Point(125, 163);
            this.pb.Name = "pb";
            this.pb.Size = new System.Drawing.Size(100, 23);
            this.pb.TabIndex = 0;
            this.pb.Visible = false;
            // 
            // Main
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.SystemColors.Info;
            this.BackgroundImageLayout = System.Windows.Forms.ImageLayout.None;
            this.ClientSize = new System.Drawing.Size(339, 319);
            this.Controls.Add(this.pb);
            this.Controls.Add(this.lb_count);
            this.Controls.Add(this.btn_ST);
            this.Controls.Add(this.btn_SA);
            this.Controls.Add(this.btn_OF);
            this.Controls.Add(this.lst);
            this.MaximizeBox = false;
            this.MaximumSize = new System.Drawing.Size(355, 358);
            this.MinimumSize = new System.Drawing.Size(355, 358);
            this.Name = "Main";
            this.Text = "生成语音盒文件";
            this.Load += new System.EventHandler(this.Form1_Load);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
