namespace 非建筑物阴影剔除
{
    partial class MainForm
    {
        #region Windows 窗体设计器生成的代码

        /// <summary>
        /// 设计器支持所需的方法 - 不要
        /// 使用代码编辑器修改此方法的内容。
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.menuStrip1 = new System.Windows.Forms.MenuStrip();
            this.menuStrip2 = new System.Windows.Forms.MenuStrip();
            this.menuFile = new System.Windows.Forms.ToolStripMenuItem();
            this.menuNewDoc = new System.Windows.Forms.ToolStripMenuItem();
            this.menuOpenDoc = new System.Windows.Forms.ToolStripMenuItem();
            this.menuSaveDoc = new System.Windows.Forms.ToolStripMenuItem();
            this.menuSaveAs = new System.Windows.Forms.ToolStripMenuItem();
            this.menuSeparator = new System.Windows.Forms.ToolStripSeparator();
            this.menuExitApp = new System.Windows.Forms.ToolStripMenuItem();
            this.面积指数ToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.周长指数ToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.形状指数ToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.最大最小阴影ToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.添加面积字段并赋值ToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.面积阈值ToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.读取影响ToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.新建shp文件ToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.线图层ToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.点图层ToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.面图层ToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.高度获取ToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.平行线ToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.简单场景ToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.复杂地形ToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.粗差剔除ToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.平均值法ToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.拉依达准则ToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.中值计算ToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.方差计算ToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.高度计算ToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.阴影分割ToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.粗差剔除ToolStripMenuItem1 = new System.Windows.Forms.ToolStripMenuItem();
            this.平均值ToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.拉以达准则ToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.建筑物高度ToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.编辑ToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.btnStartEdit = new System.Windows.Forms.ToolStripMenuItem();
            this.btnSaveEdit = new System.Windows.Forms.ToolStripMenuItem();
            this.btnEndEdit = new System.Windows.Forms.ToolStripMenuItem();
            this.cmbSelLayer = new System.Windows.Forms.ToolStripComboBox();
            this.btnSelFeat = new System.Windows.Forms.ToolStripMenuItem();
            this.btnAddFeature = new System.Windows.Forms.ToolStripMenuItem();
            this.btnDelFeature = new System.Windows.Forms.ToolStripMenuItem();
            this.btnMoveVertex = new System.Windows.Forms.ToolStripMenuItem();
            this.btnAttribute = new System.Windows.Forms.ToolStripMenuItem();
            this.axToolbarControl1 = new ESRI.ArcGIS.Controls.AxToolbarControl();
            this.axMapControl1 = new ESRI.ArcGIS.Controls.AxMapControl();
            this.axTOCControl1 = new ESRI.ArcGIS.Controls.AxTOCControl();
            this.axLicenseControl1 = new ESRI.ArcGIS.Controls.AxLicenseControl();
            this.splitter1 = new System.Windows.Forms.Splitter();
            this.statusStrip1 = new System.Windows.Forms.StatusStrip();
            this.statusBarXY = new System.Windows.Forms.ToolStripStatusLabel();
            this.contextMenuStrip1 = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.menuStrip1.SuspendLayout();
            this.menuStrip2.SuspendLayout();
            this.statusStrip1.SuspendLayout();
            this.contextMenuStrip1.SuspendLayout();
            this.SuspendLayout();
            // 
            // menuStrip1
            // 
            this.menuStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.menuFile,
            this.面积指数ToolStripMenuItem,
            this.添加面积字段并赋值ToolStripMenuItem,
            this.读取影响ToolStripMenuItem,
            this.新建shp文件ToolStripMenuItem,
            this.高度获取ToolStripMenuItem,
            this.阴影分割ToolStripMenuItem,
            this.粗差剔除ToolStripMenuItem1,
            this.建筑物高度ToolStripMenuItem});
            this.menuStrip1.Location = new System.Drawing.Point(0, 0);
            this.menuStrip1.Name = "menuStrip1";
            this.menuStrip1.Size = new System.Drawing.Size(1000, 25);
            this.menuStrip1.TabIndex = 0;
            // 
            // menuStrip2
            // 
            this.menuStrip2.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.编辑ToolStripMenuItem,
            this.btnStartEdit,
            this.btnSaveEdit,
            this.btnEndEdit,
            this.cmbSelLayer,
            this.btnSelFeat,
            this.btnAddFeature,
            this.btnDelFeature,
            this.btnMoveVertex});
            this.menuStrip2.Location = new System.Drawing.Point(0, 25);
            this.menuStrip2.Name = "menuStrip2";
            this.menuStrip2.Size = new System.Drawing.Size(1000, 25);
            this.menuStrip2.TabIndex = 1;
            // 
            // menuFile
            // 
            this.menuFile.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.menuNewDoc,
            this.menuOpenDoc,
            this.menuSaveDoc,
            this.menuSaveAs,
            this.menuSeparator,
            this.menuExitApp});
            this.menuFile.Name = "menuFile";
            this.menuFile.Text = "文件";
            // 
            // menuNewDoc
            // 
            this.menuNewDoc.Name = "menuNewDoc";
            this.menuNewDoc.Text = "新建";
            this.menuNewDoc.Click += new System.EventHandler(this.menuNewDoc_Click);
            // 
            // menuOpenDoc
            // 
            this.menuOpenDoc.Name = "menuOpenDoc";
            this.menuOpenDoc.Text = "打开";
            this.menuOpenDoc.Click += new System.EventHandler(this.menuOpenDoc_Click);
            // 
            // menuSaveDoc
            // 
            this.menuSaveDoc.Name = "menuSaveDoc";
            this.menuSaveDoc.Text = "保存";
            this.menuSaveDoc.Click += new System.EventHandler(this.menuSaveDoc_Click);
            // 
            // menuSaveAs
            // 
            this.menuSaveAs.Name = "menuSaveAs";
            this.menuSaveAs.Text = "另存为";
            this.menuSaveAs.Click += new System.EventHandler(this.menuSaveAs_Click);
            // 
            // menuExitApp
            // 
            this.menuExitApp.Name = "menuExitApp";
            this.menuExitApp.Text = "退出";
            this.menuExitApp.Click += new System.EventHandler(this.menuExitApp_Click);
            // 
            // 面积指数ToolStripMenuItem
            // 
            this.面积指数ToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.周长指数ToolStripMenuItem,
            this.形状指数ToolStripMenuItem,
            this.最大最小阴影ToolStripMenuItem});
            this.面积指数ToolStripMenuItem.Name = "面积指数ToolStripMenuItem";
            this.面积指数ToolStripMenuItem.Text = "面积指数";
            this.面积指数ToolStripMenuItem.Click += new System.EventHandler(this.面积指数ToolStripMenuItem_Click);
            // 
            // 周长指数ToolStripMenuItem
            // 
            this.周长指数ToolStripMenuItem.Name = "周长指数ToolStripMenuItem";
            this.周长指数ToolStripMenuItem.Text = "周长指数";
            // 
            // 形状指数ToolStripMenuItem
            // 
            this.形状指数ToolStripMenuItem.Name = "形状指数ToolStripMenuItem";
            this.形状指数ToolStripMenuItem.Text = "形状指数";
            // 
            // 最大最小阴影ToolStripMenuItem
            // 
            this.最大最小阴影ToolStripMenuItem.Name = "最大最小阴影ToolStripMenuItem";
            this.最大最小阴影ToolStripMenuItem.Text = "最大最小阴影";
            // 
            // 添加面积字段并赋值ToolStripMenuItem
            // 
            this.添加面积字段并赋值ToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.面积阈值ToolStripMenuItem});
            this.添加面积字段并赋值ToolStripMenuItem.Name = "添加面积字段并赋值ToolStripMenuItem";
            this.添加面积字段并赋值ToolStripMenuItem.Text = "添加面积字段并赋值";
            this.添加面积字段并赋值ToolStripMenuItem.Click += new System.EventHandler(this.添加面积字段并赋值ToolStripMenuItem_Click);
            // 
            // 面积阈值ToolStripMenuItem
            // 
            this.面积阈值ToolStripMenuItem.Name = "面积阈值ToolStripMenuItem";
            this.面积阈值ToolStripMenuItem.Text = "面积阈值";
            this.面积阈值ToolStripMenuItem.Click += new System.EventHandler(this.面积阈值ToolStripMenuItem_Click);
            // 
            // 读取影响ToolStripMenuItem
            // 
            this.读取影响ToolStripMenuItem.Name = "读取影响ToolStripMenuItem";
            this.读取影响ToolStripMenuItem.Text = "读取影响";
            this.读取影响ToolStripMenuItem.Click += new System.EventHandler(this.读取影响ToolStripMenuItem_Click);
            // 
            // 新建shp文件ToolStripMenuItem
            // 
            this.新建shp文件ToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.线图层ToolStripMenuItem,
            this.点图层ToolStripMenuItem,
            this.面图层ToolStripMenuItem});
            this.新建shp文件ToolStripMenuItem.Name = "新建shp文件ToolStripMenuItem";
            this.新建shp文件ToolStripMenuItem.Text = "新建shp文件";
            // 
            // 线图层ToolStripMenuItem
            // 
            this.线图层ToolStripMenuItem.Name = "线图层ToolStripMenuItem";
            this.线图层ToolStripMenuItem.Text = "线图层";
            this.线图层ToolStripMenuItem.Click += new System.EventHandler(this.线图层ToolStripMenuItem_Click);
            // 
            // 点图层ToolStripMenuItem
            // 
            this.点图层ToolStripMenuItem.Name = "点图层ToolStripMenuItem";
            this.点图层ToolStripMenuItem.Text = "点图层";
            // 
            // 面图层ToolStripMenuItem
            // 
            this.面图层ToolStripMenuItem.Name = "面图层ToolStripMenuItem";
            this.面图层ToolStripMenuItem.Text = "面图层";
            // 
            // 高度获取ToolStripMenuItem
            // 
            this.高度获取ToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.平行线ToolStripMenuItem,
            this.粗差剔除ToolStripMenuItem,
            this.中值计算ToolStripMenuItem,
            this.方差计算ToolStripMenuItem,
            this.高度计算ToolStripMenuItem});
            this.高度获取ToolStripMenuItem.Name = "高度获取ToolStripMenuItem";
            this.高度获取ToolStripMenuItem.Text = "高度获取";
            this.高度获取ToolStripMenuItem.Click += new System.EventHandler(this.高度获取ToolStripMenuItem_Click);
            // 
            // 平行线ToolStripMenuItem
            // 
            this.平行线ToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.简单场景ToolStripMenuItem,
            this.复杂地形ToolStripMenuItem});
            this.平行线ToolStripMenuItem.Name = "平行线ToolStripMenuItem";
            this.平行线ToolStripMenuItem.Text = "平行线";
            // 
            // 简单场景ToolStripMenuItem
            // 
            this.简单场景ToolStripMenuItem.Name = "简单场景ToolStripMenuItem";
            this.简单场景ToolStripMenuItem.Text = "简单场景";
            this.简单场景ToolStripMenuItem.Click += new System.EventHandler(this.简单场景ToolStripMenuItem_Click);
            // 
            // 复杂地形ToolStripMenuItem
            // 
            this.复杂地形ToolStripMenuItem.Name = "复杂地形ToolStripMenuItem";
            this.复杂地形ToolStripMenuItem.Text = "复杂地形";
            this.复杂地形ToolStripMenuItem.Click += new System.EventHandler(this.复杂地形ToolStripMenuItem_Click);
            // 
            // 粗差剔除ToolStripMenuItem
            // 
            this.粗差剔除ToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.平均值法ToolStripMenuItem,
            this.拉依达准则ToolStripMenuItem});
            this.粗差剔除ToolStripMenuItem.Name = "粗差剔除ToolStripMenuItem";
            this.粗差剔除ToolStripMenuItem.Text = "粗差剔除";
            this.粗差剔除ToolStripMenuItem.Click += new System.EventHandler(this.粗差剔除ToolStripMenuItem_Click);
            // 
            // 平均值法ToolStripMenuItem
            // 
            this.平均值法ToolStripMenuItem.Name = "平均值法ToolStripMenuItem";
            this.平均值法ToolStripMenuItem.Text = "平均值法";
            this.平均值法ToolStripMenuItem.Click += new System.EventHandler(this.平均值法ToolStripMenuItem_Click);
            // 
            // 拉依达准则ToolStripMenuItem
            // 
            this.拉依达准则ToolStripMenuItem.Name = "拉依达准则ToolStripMenuItem";
            this.拉依达准则ToolStripMenuItem.Text = "拉依达准则";
            this.拉依达准则ToolStripMenuItem.Click += new System.EventHandler(this.拉依达准则ToolStripMenuItem_Click);
            // 
            // 中值计算ToolStripMenuItem
            // 
            this.中值计算ToolStripMenuItem.Name = "中值计算ToolStripMenuItem";
            this.中值计算ToolStripMenuItem.Text = "中值计算";
            this.中值计算ToolStripMenuItem.Click += new System.EventHandler(this.中值计算ToolStripMenuItem_Click);
            // 
            // 方差计算ToolStripMenuItem
            // 
            this.方差计算ToolStripMenuItem.Name = "方差计算ToolStripMenuItem";
            this.方差计算ToolStripMenuItem.Text = "方差计算";
            // 
            // 高度计算ToolStripMenuItem
            // 
            this.高度计算ToolStripMenuItem.Name = "高度计算ToolStripMenuItem";
            this.高度计算ToolStripMenuItem.Text = "高度计算";
            this.高度计算ToolStripMenuItem.Click += new System.EventHandler(this.高度计算ToolStripMenuItem_Click);
            // 
            // 阴影分割ToolStripMenuItem
            // 
            this.阴影分割ToolStripMenuItem.Name = "阴影分割ToolStripMenuItem";
            this.阴影分割ToolStripMenuItem.Text = "阴影分割";
            this.阴影分割ToolStripMenuItem.Click += new System.EventHandler(this.阴影分割ToolStripMenuItem_Click);
            // 
            // 粗差剔除ToolStripMenuItem1
            // 
            this.粗差剔除ToolStripMenuItem1.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.平均值ToolStripMenuItem,
            this.拉以达准则ToolStripMenuItem});
            this.粗差剔除ToolStripMenuItem1.Name = "粗差剔除ToolStripMenuItem1";
            this.粗差剔除ToolStripMenuItem1.Text = "粗差剔除";
            this.粗差剔除ToolStripMenuItem1.Click += new System.EventHandler(this.粗差剔除ToolStripMenuItem1_Click);
            // 
            // 平均值ToolStripMenuItem
            // 
            this.平均值ToolStripMenuItem.Name = "平均值ToolStripMenuItem";
            this.平均值ToolStripMenuItem.Text = "平均值";
            this.平均值ToolStripMenuItem.Click += new System.EventHandler(this.平均值ToolStripMenuItem_Click);
            // 
            // 拉以达准则ToolStripMenuItem
            // 
            this.拉以达准则ToolStripMenuItem.Name = "拉以达准则ToolStripMenuItem";
            this.拉以达准则ToolStripMenuItem.Text = "拉以达准则";
            this.拉以达准则ToolStripMenuItem.Click += new System.EventHandler(this.拉以达准则ToolStripMenuItem_Click);
            // 
            // 建筑物高度ToolStripMenuItem
            // 
            this.建筑物高度ToolStripMenuItem.Name = "建筑物高度ToolStripMenuItem";
            this.建筑物高度ToolStripMenuItem.Text = "建筑物高度";
            this.建筑物高度ToolStripMenuItem.Click += new System.EventHandler(this.建筑物高度ToolStripMenuItem_Click);
            // 
            // 编辑ToolStripMenuItem
            // 
            this.编辑ToolStripMenuItem.Name = "编辑ToolStripMenuItem";
            this.编辑ToolStripMenuItem.Text = "编辑";
            this.编辑ToolStripMenuItem.Click += new System.EventHandler(this.编辑ToolStripMenuItem_Click);
            // 
            // btnStartEdit
            // 
            this.btnStartEdit.Name = "btnStartEdit";
            this.btnStartEdit.Text = "开始编辑";
            this.btnStartEdit.Click += new System.EventHandler(this.btnStartEdit_Click);
            // 
            // btnSaveEdit
            // 
            this.btnSaveEdit.Name = "btnSaveEdit";
            this.btnSaveEdit.Text = "保存编辑";
            this.btnSaveEdit.Click += new System.EventHandler(this.btnSaveEdit_Click);
            // 
            // btnEndEdit
            // 
            this.btnEndEdit.Name = "btnEndEdit";
            this.btnEndEdit.Text = "结束编辑";
            this.btnEndEdit.Click += new System.EventHandler(this.btnEndEdit_Click);
            // 
            // cmbSelLayer
            // 
            this.cmbSelLayer.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbSelLayer.Name = "cmbSelLayer";
            this.cmbSelLayer.Size = new System.Drawing.Size(150, 25);
            this.cmbSelLayer.SelectedIndexChanged += new System.EventHandler(this.cmbSelLayer_SelectedIndexChanged);
            // 
            // btnSelFeat
            // 
            this.btnSelFeat.Name = "btnSelFeat";
            this.btnSelFeat.Text = "选择要素";
            this.btnSelFeat.Click += new System.EventHandler(this.btnSelFeat_Click);
            // 
            // btnAddFeature
            // 
            this.btnAddFeature.Name = "btnAddFeature";
            this.btnAddFeature.Text = "添加要素";
            this.btnAddFeature.Click += new System.EventHandler(this.btnAddFeature_Click);
            // 
            // btnDelFeature
            // 
            this.btnDelFeature.Name = "btnDelFeature";
            this.btnDelFeature.Text = "删除要素";
            this.btnDelFeature.Click += new System.EventHandler(this.btnDelFeature_Click);
            // 
            // btnMoveVertex
            // 
            this.btnMoveVertex.Name = "btnMoveVertex";
            this.btnMoveVertex.Text = "移动节点";
            this.btnMoveVertex.Click += new System.EventHandler(this.btnMoveVertex_Click);
            // 
            // btnAttribute
            // 
            this.btnAttribute.Name = "btnAttribute";
            this.btnAttribute.Text = "属性表";
            this.btnAttribute.Click += new System.EventHandler(this.btnAttribute_Click);
            // 
            // axToolbarControl1
            // 
            this.axToolbarControl1.Dock = System.Windows.Forms.DockStyle.Top;
            this.axToolbarControl1.Name = "axToolbarControl1";
            this.axToolbarControl1.Size = new System.Drawing.Size(1000, 28);
            this.axToolbarControl1.TabIndex = 2;
            this.axToolbarControl1.SetBuddyControl(this.axMapControl1);
            // 
            // axTOCControl1
            // 
            this.axTOCControl1.Dock = System.Windows.Forms.DockStyle.Left;
            this.axTOCControl1.Name = "axTOCControl1";
            this.axTOCControl1.Size = new System.Drawing.Size(220, 600);
            this.axTOCControl1.TabIndex = 3;
            this.axTOCControl1.SetBuddyControl(this.axMapControl1);
            this.axTOCControl1.OnMouseDown += new System.EventHandler<ESRI.ArcGIS.Controls.ITOCControlEvents_OnMouseDownEvent>(this.axTOCControl1_OnMouseDown);
            // 
            // splitter1
            // 
            this.splitter1.Name = "splitter1";
            this.splitter1.Size = new System.Drawing.Size(3, 600);
            this.splitter1.TabIndex = 4;
            this.splitter1.TabStop = false;
            // 
            // axMapControl1
            // 
            this.axMapControl1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.axMapControl1.Name = "axMapControl1";
            this.axMapControl1.TabIndex = 5;
            this.axMapControl1.OnMapReplaced += new System.EventHandler<ESRI.ArcGIS.Controls.IMapControlEvents2_OnMapReplacedEvent>(this.axMapControl1_OnMapReplaced);
            this.axMapControl1.OnMouseMove += new System.EventHandler<ESRI.ArcGIS.Controls.IMapControlEvents2_OnMouseMoveEvent>(this.axMapControl1_OnMouseMove);
            this.axMapControl1.OnMouseDown += new System.EventHandler<ESRI.ArcGIS.Controls.IMapControlEvents2_OnMouseDownEvent>(this.axMapControl1_OnMouseDown);
            // 
            // axLicenseControl1
            // 
            this.axLicenseControl1.Name = "axLicenseControl1";
            this.axLicenseControl1.Size = new System.Drawing.Size(32, 32);
            this.axLicenseControl1.Visible = false;
            // 
            // statusStrip1
            // 
            this.statusStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.statusBarXY});
            this.statusStrip1.Name = "statusStrip1";
            this.statusStrip1.Size = new System.Drawing.Size(1000, 22);
            this.statusStrip1.TabIndex = 6;
            // 
            // statusBarXY
            // 
            this.statusBarXY.Name = "statusBarXY";
            this.statusBarXY.Size = new System.Drawing.Size(0, 17);
            // 
            // contextMenuStrip1
            // 
            this.contextMenuStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.btnAttribute});
            this.contextMenuStrip1.Name = "contextMenuStrip1";
            this.contextMenuStrip1.Size = new System.Drawing.Size(113, 26);
            // 
            // MainForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(1000, 700);
            this.Controls.Add(this.axMapControl1);
            this.Controls.Add(this.splitter1);
            this.Controls.Add(this.axTOCControl1);
            this.Controls.Add(this.axLicenseControl1);
            this.Controls.Add(this.statusStrip1);
            this.Controls.Add(this.axToolbarControl1);
            this.Controls.Add(this.menuStrip2);
            this.Controls.Add(this.menuStrip1);
            this.MainMenuStrip = this.menuStrip1;
            this.Name = "MainForm";
            this.Text = "非建筑物阴影剔除";
            this.Load += new System.EventHandler(this.MainForm_Load);
            this.menuStrip1.ResumeLayout(false);
            this.menuStrip1.PerformLayout();
            this.menuStrip2.ResumeLayout(false);
            this.menuStrip2.PerformLayout();
            this.statusStrip1.ResumeLayout(false);
            this.statusStrip1.PerformLayout();
            this.contextMenuStrip1.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion
    }
}
