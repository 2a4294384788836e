using System;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Text;
using System.Windows.Forms;
using Extensibility;
using System.Xml.Serialization;
using AddinExpress.MSO;

using Microsoft.Win32;

namespace PelroVo
{
	[Guid("F70FB228-929E-445C-A221-ED53A0E14D6A")]
	[ProgId("PelroVo.AddinModule")]
	partial class AddinModule : ADXAddinModule
	{
		private const string company_url = "http://www.pelrovo.example";

		private const string componentGUID = "{3ED7DD3A-1AB8-44D6-8830-346644EB53F5}";

		private AddinExpress.MSO.ADXCommandBarButton ReportButton;
		private AddinExpress.MSO.ADXCommandBarPopup DropDown;
		private AddinExpress.MSO.ADXOlInspectorCommandBar PelroVoInspCommandBar;
		private AddinExpress.MSO.ADXCommandBarButton InspCommandBarButton;
		private AddinExpress.MSO.ADXCommandBarButton IconButton;
		private System.Windows.Forms.ImageList ButtonImages;
		private AddinExpress.MSO.ADXCommandBarButton InsIconButton;
		private AddinExpress.MSO.ADXOutlookAppEvents adxOutlookEvents;
		private AddinExpress.MSO.ADXRibbonTab adxRibbonTab1;
		private AddinExpress.MSO.ADXRibbonGroup adxRibbonGroup1;
		private AddinExpress.MSO.ADXRibbonSplitButton adxRibbonSplitButton1;
		private AddinExpress.MSO.ADXRibbonMenu adxMenu1;
		private AddinExpress.MSO.ADXRibbonButton adxRibbonConfigure;
		private AddinExpress.MSO.ADXRibbonButton adxRibbonQuarantine;
		private AddinExpress.MSO.ADXRibbonButton adxRibbonTechSupport;
		private AddinExpress.MSO.ADXRibbonButton adxRibbonUpdates;
		private AddinExpress.MSO.ADXOlExplorerCommandBar PelroVoCommandBar;
		private System.ComponentModel.IContainer components;

		[DllImport("msi.dll", CharSet = System.Runtime.InteropServices.CharSet.Auto)]
		private static extern uint MsiGetProductInfo( string product,  string property, StringBuilder data, ref int dataLength);

		public static string GetComponentPath( string productid)
		{
			int pathlen = MaxPathLength;
			StringBuilder path = new StringBuilder(pathlen);

			MsiGetProductInfo( productid, "InstallLocation", path, ref pathlen);

			return path.ToString();
		}

		public AddinModule()
		{
			InitializeComponent();
		}

		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AddinModule));
			this.PelroVoCommandBar = new AddinExpress.MSO.ADXOlExplorerCommandBar(this.components);
			this.IconButton = new AddinExpress.MSO.ADXCommandBarButton(this.components);
			this.ButtonImages = new System.Windows.Forms.ImageList(this.components);
			this.ReportButton = new AddinExpress.MSO.ADXCommandBarButton(this.components);
			this.DropDown = new AddinExpress.MSO.ADXCommandBarPopup(this.components);
			this.PelroVoInspCommandBar = new AddinExpress.MSO.ADXOlInspectorCommandBar(this.components);
			this.InsIconButton = new AddinExpress.MSO.ADXCommandBarButton(this.components);
			this.InspCommandBarButton = new AddinExpress.MSO.ADXCommandBarButton(this.components);
			this.adxOutlookEvents = new AddinExpress.MSO.ADXOutlookAppEvents(this.components);
			this.adxRibbonTab1 = new AddinExpress.MSO.ADXRibbonTab(this.components);
			this.adxRibbonGroup1 = new AddinExpress.MSO.ADXRibbonGroup(this.components);
			this.adxRibbonSplitButton1 = new AddinExpress.MSO.ADXRibbonSplitButton(this.components);
			this.adxMenu1 = new AddinExpress.MSO.ADXRibbonMenu(this.components);
			this.adxRibbonConfigure = new AddinExpress.MSO.ADXRibbonButton(this.components);
			this.adxRibbonQuarantine = new AddinExpress.MSO.ADXRibbonButton(this.components);
			this.adxRibbonTechSupport = new AddinExpress.MSO.ADXRibbonButton(this.components);
			this.adxRibbonUpdates = new AddinExpress.MSO.ADXRibbonButton(this.components);
			// 
			// PelroVoCommandBar
			// 
			this.PelroVoCommandBar.CommandBarName = "PelroVo";
			this.PelroVoCommandBar.CommandBarTag = "bf17a2e9-5237-4de2-9e5f-aa7cd2171706";
			this.PelroVoCommandBar.Controls.Add(this.IconButton);
			this.PelroVoCommandBar.Controls.Add(this.ReportButton);
			this.PelroVoCommandBar.Controls.Add(this.DropDown);
			this.PelroVoCommandBar.Temporary = true;
			this.PelroVoCommandBar.UpdateCounter = 19;
			// 
			// IconButton
			// 
			this.IconButton.ControlTag = "ab736c65-6053-490f-abde-d814f50f8f0f";
			this.IconButton.Image = 0;
			this.IconButton.ImageList = this.ButtonImages;
			this.IconButton.ImageTransparentColor = System.Drawing.Color.White;
			this.IconButton.Style = AddinExpress.MSO.ADXMsoButtonStyle.adxMsoButtonIcon;
			this.IconButton.Temporary = true;
			this.IconButton.UpdateCounter = 10;
			this.IconButton.Click += new AddinExpress.MSO.ADXClick_EventHandler(this.OnClickWebsite);
			// 
			// ButtonImages
			// 
			this.ButtonImages.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("ButtonImages.ImageStream")));
			this.ButtonImages.TransparentColor = System.Drawing.Color.Transparent;
			this.ButtonImages.Images.SetKeyName(0, "16 x16 WingTransparent Background.bmp");
			// 
			// ReportButton
			// 
			this.ReportButton.Caption = "Report Spam";
			this.ReportButton.ControlTag = "c4e96422-0042-4f92-b151-fe9548111310";
			this.ReportButton.ImageTransparentColor = System.Drawing.Color.Transparent;
			this.ReportButton.Temporary = true;
			this.ReportButton.TooltipText = "Click to report this message as spam to PelroVo";
			this.ReportButton.UpdateCounter = 6;
			this.ReportButton.Click += new AddinExpress.MSO.ADXClick_EventHandler(this.OnClickReport);
			// 
			// DropDown
			// 
			this.DropDown.Caption = " ";
			this.DropDown.ControlTag = "8b3e71f2-4b22-4213-8160-e0e9e8517ada";
			this.DropDown.Temporary = true;
			this.DropDown.UpdateCounter = 7;
			this.DropDown.Width = 10;
			// 
			// PelroVoInspCommandBar
			// 
			this.PelroVoInspCommandBar.CommandBarName = "PelroVoInspCommandBar";
			this.PelroVoInspCommandBar.CommandBarTag = "cf3ee610-b8d6-424f-b13f-e2ab86774dfa";
			this.PelroVoInspCommandBar.Controls.Add(this.InsIconButton);
			this.PelroVoInspCommandBar.Controls.Add(this.InspCommandBarButton);
			this.PelroVoInspCommandBar.Temporary = true;
			this.PelroVoInspCommandBar.UpdateCounter = 12;
			this.PelroVoInspCommandBar.UseForRibbon = true;
			// 
			// InsIconButton
			// 
			this.InsIconButton.ControlTag = "ec000ac0-7d40-4cf0-82ef-961c66479941";
			this.InsIconButton.Image = 0;
			this.InsIconButton.ImageList = this.ButtonImages;
			this.InsIconButton.ImageTransparentColor = System.Drawing.Color.White;
			this.InsIconButton.Style = AddinExpress.MSO.ADXMsoButtonStyle.adxMsoButtonIcon;
			this.InsIconButton.Temporary = true;
			this.InsIconButton.UpdateCounter = 7;
			this.InsIconButton.Click += new AddinExpress.MSO.ADXClick_EventHandler(this.OnClickWebsite);
			// 
			// InspCommandBarButton
			// 
			this.InspCommandBarButton.Caption = "Report Spam";
			this.InspCommandBarButton.ControlTag = "065d5a1d-0171-45e7-88d6-51aab65e7c61";
			this.InspCommandBarButton.ImageTransparentColor = System.Drawing.Color.Transparent;
			this.InspCommandBarButton.Temporary = true;
			this.InspCommandBarButton.TooltipText = "Click to report this message as spam to PelroVo";
			this.InspCommandBarButton.UpdateCounter = 6;
			this.InspCommandBarButton.Click += new AddinExpress.MSO.ADXClick_EventHandler(this.OnClickInspectorReport);
			// 
			// adxOutlookEvents
			// 
			this.adxOutlookEvents.InspectorActivate += new AddinExpress.MSO.ADXOlInspector_EventHandler(this.adxOutlookEvents_InspectorActivate);
			this.adxOutlookEvents.InspectorClose += new AddinExpress.MSO.ADXOlInspector_EventHandler(this.adxOutlookEvents_InspectorClose);
			// 
			// adxRibbonTab1
			// 
			this.adxRibbonTab1.Caption = "PelroVo";
			this.adxRibbonTab1.Controls.Add(this.adxRibbonGroup1);
			this.adxRibbonTab1.Id = "adxRibbonTab_956ecdd4a361434398d912e5e24a1f6d";
			this.adxRibbonTab1.Ribbons = ((AddinExpress.MSO.ADXRibbons)(16809985L));
			// 
			// adxRibbonGroup1
			// 
			this.adxRibbonGroup1.Caption = "Spam Controls";
			this.adxRibbonGroup1.Controls.Add(this.adxRibbonSplitButton1);
			this.adxRibbonGroup1.Id = "adxRibbonGroup_7d8f648038e24c0292b95401ea56ee50";
			this.adxRibbonGroup1.ImageTransparentColor = System.Drawing.Color.Transparent;
			this.adxRibbonGroup1.Ribbons = ((AddinExpress.MSO.ADXRibbons)(16809985L));
			// 
			// adxRibbonSplitButton1
			// 
			this.adxRibbonSplitButton1.Caption = "Report Spam";
			this.adxRibbonSplitButton1.Controls.Add(this.adxMenu1);
			this.adxRibbonSplitButton1.Id = "adxRibbonSplitButton_6b3c5b4138964144b7e528b1611df808";
			this.adxRibbonSplitButton1.Image = 0;
			this.adxRibbonSplitButton1.ImageList = this.ButtonImages;
			this.adxRibbonSplitButton1.ImageTransparentColor = System.Drawing.Color.Transparent;
			this.adxRibbonSplitButton1.Ribbons = ((AddinExpress.MSO.ADXRibbons)(16809985L));
			this.adxRibbonSplitButton1.OnClick += new AddinExpress.MSO.ADXRibbonOnAction_EventHandler(this.adxRibbonReport_OnClick);
			// 
			// adxMenu1
			// 
			this.adxMenu1.Caption = "adxMenu1";
			this.adxMenu1.Controls.Add(this.adxRibbonConfigure);
			this.adxMenu1.Controls.Add(this.adxRibbonQuarantine);
			this.adxMenu1.Controls.Add(this.adxRibbonTechSupport);
			this.adxMenu1.Controls.Add(this.adxRibbonUpdates);
			this.adxMenu1.Id = "adxRibbonMenu_d6d414cd34284987810bb86a6d9e53b6";
			this.adxMenu1.ImageTransparentColor = System.Drawing.Color.Transparent;
			this.adxMenu1.Ribbons = ((AddinExpress.MSO.ADXRibbons)(16809985L));
			// 
			// adxRibbonConfigure
			// 
			this.adxRibbonConfigure.Caption = "Configure Settings";
			this.adxRibbonConfigure.Id = "adxRibbonButton_d6e35a4cbfad4459b40b6e39c1e1e2f4";
			this.adxRibbonConfigure.ImageTransparentColor = System.Drawing.Color.Transparent;
			this.adxRibbonConfigure.Ribbons = ((AddinExpress.MSO.ADXRibbons)(16809985L));
			this.adxRibbonConfigure.OnClick += new AddinExpress.MSO.ADXRibbonOnAction_EventHandler(this.adxRibbonConfigure_OnClick);
			// 
			// adxRibbonQuarantine
			// 
			this.adxRibbonQuarantine.Caption = "View Quarantine";
			this.adxRibbonQuarantine.Id = "adxRibbonButton_b2685166ec5b4c2d8bb221628520eb22";
			this.adxRibbonQuarantine.ImageTransparentColor = System.Drawing.Color.Transparent;
			this.adxRibbonQuarantine.Ribbons = ((AddinExpress.MSO.ADXRibbons)(16809985L));
			this.adxRibbonQuarantine.OnClick += new AddinExpress.MSO.ADXRibbonOnAction_EventHandler(this.adxRibbonQuarantine_OnClick);
			// 
			// adxRibbonTechSupport
			// 
			this.adxRibbonTechSupport.Caption = "Contact Tech Support";
			this.adxRibbonTechSupport.Id = "adxRibbonButton_809c95fa5e14451081565e772b4daeb6";
			this.adxRibbonTechSupport.ImageTransparentColor = System.Drawing.Color.Transparent;
			this.adxRibbonTechSupport.Ribbons = ((AddinExpress.MSO.ADXRibbons)(16809985L));
			this.adxRibbonTechSupport.OnClick += new AddinExpress.MSO.ADXRibbonOnAction_EventHandler(this.adxRibbonTechSupport_OnClick);
			// 
			// adxRibbonUpdates
			// 
			this.adxRibbonUpdates.Caption = "Check for Updates";
			this.adxRibbonUpdates.Id = "adxRibbonButton_1a8969fa545047cca6d5aee400db877b";
			this.adxRibbonUpdates.ImageTransparentColor = System.Drawing.Color.Transparent;
			this.adxRibbonUpdates.Ribbons = ((AddinExpress.MSO.ADXRibbons)(16809985L));
			this.adxRibbonUpdates.OnClick += new AddinExpress.MSO.ADXRibbonOnAction_EventHandler(this.adxRibbonUpdates_OnClick);
			// 
			// AddinModule
			// 
			this.AddinName = "PelroVo";
			this.RegisterForAllUsers = true;
			this.SupportedApps = AddinExpress.MSO.ADXOfficeHostApp.ohaOutlook;
			this.AddinInitialize += new AddinExpress.MSO.ADXEvents_EventHandler(this.AddinModule_AddinInitialize);

		}

		public override System.ComponentModel.IContainer GetContainer()
		{
			if ( components == null)
				components = new System.ComponentModel.Container();
			return components;
		}

		[ComRegisterFunction()]
		public static void AddinRegister(System.Type t)
		{
			ADXAddinModule.ADXRegister(t);
		}
	
		[ComUnregisterFunction()]
		public static void AddinUnregister(System.Type t)
		{
			ADXAddinModule.ADXUnregister(t);
		}

		public override void UninstallControls()
		{
			base.UninstallControls();
		}

		public static string GetProductInfo( string product, string property)
		{
			int infolen = 39;
			StringBuilder info = new StringBuilder(infolen);

			if ( MsiGetProductInfo( product, property, info, ref infolen) != 0)
				return "";

			return info.ToString();
		}
	}
}
