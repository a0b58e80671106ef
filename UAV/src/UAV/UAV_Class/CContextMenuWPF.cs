/*
 * Builds the application's main WPF context menu and keeps it in step with program state. SetMenu
 * turns a list of "Name#Header" strings into top-level items and separators. It then attaches
 * submenus for map providers, map offset, terrain, log export and system settings, finding each
 * parent again by its Name. Plain command items pass their Name to CStaticApp.CallFunc; the map,
 * DEM-server, primary/secondary and checkable settings items call CStaticApp.cdapp directly and
 * write CStaticApp.config. The public properties and Set* methods later adjust check marks,
 * headers and visibility by searching the item tree by Name, so they only take effect once SetMenu
 * has built the menu.
 */
using GMap.NET.MapProviders;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Configuration;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace UAV.UAV_Class
{
    /// <summary>
    /// Context menu whose items are identified by their Name, which also serves as the command key
    /// handed to CStaticApp.CallFunc; renaming an entry in SetMenu changes which command runs and
    /// breaks every lookup below that searches for the old name.
    /// </summary>
    public class CContextMenuWPF : ContextMenu
    {
        /// <summary>
        /// Holds the MyContextMenu, MyMenuItem and MySeparatorStyle styles; loaded once in the
        /// constructor and reused for every item created afterwards.
        /// </summary>
        private ResourceDictionary resourceDictionary;
        /// <summary>
        /// Current top-level definition as "Name#Header" strings, with "|#|" marking a separator;
        /// null until SetMenu or the ItemTexts setter assigns it, and SetMenuItem does nothing
        /// while it is null.
        /// </summary>
        private string[] itemTexts = null;
        /// <summary>
        /// Last connection state given to ConnectUAV; it starts false, which matches the connect
        /// headers SetMenuItem creates, so no initial sync is needed.
        /// </summary>
        private bool bConnectUAV = false;
        /// <summary>
        /// Visibility flags for ConnectRTK, LogPlayAnalysis, ReadWaypointsFromLog and the
        /// FlightControlSetting/ParamsSetting pair; all start true, matching the visible items
        /// SetMenuItem creates.
        /// </summary>
        private bool bConnectRTKVisible = true;
        private bool bLogAnalysisVisible = true;
        private bool bReadWaypointsFromLogVisible = true;
        private bool bParamsSettingVisible = true;
        public CContextMenuWPF()
        {
            // The relative pack URI is resolved inside the UAV assembly; every later style lookup
            // indexes this dictionary, so it has to load as a ResourceDictionary for any item to
            // be built.
            resourceDictionary = Application.LoadComponent(new Uri("/UAV;component/src/UAV/UAV_Ctrl/UIwpf/DictContextMenu.xaml", UriKind.Relative)) as ResourceDictionary;
            Style = resourceDictionary["MyContextMenu"] as Style;
            // These local values take precedence over matching setters in the MyContextMenu style,
            // so changing the colour, font or width in the XAML has no effect on this menu.
            this.Foreground = Brushes.White;
            this.FontFamily = new FontFamily("Microsoft YaHei");
            this.FontSize = 12;
            this.Width = 222;
        }
        /// <summary>
        /// Builds the full menu by filling itemTexts, creating the top level with SetMenuItem, then
        /// letting the Add* builders attach submenus to parents they find by Name. The builders
        /// must run after SetMenuItem because each searches Items for its parent. Calling SetMenu
        /// again clears the top level and rebuilds it, with fresh submenus and no check marks.
        /// </summary>
        public void SetMenu()
        {
            // Each entry is the Name before '#' and the localized header after it; for example
            // "ExportLog#" plus TextExportLog yields an item named ExportLog, which
            // AddItemDownloadLog later finds and CallFunc receives on click.
            string[] itemText = {
                string.Format("ConnectUAV#{0}",UAV.Properties.Resources.TextConnectProphet),
                string.Format("ConnectSimulator#{0}",UAV.Properties.Resources.TextConnectSimulator),
                string.Format("ConnectRTK#{0}",UAV.Properties.Resources.TextConnectRTK),
                string.Format("UpdateFirmware#{0}",UAV.Properties.Resources.TextUpdateProphet),
                string.Format("UpdatePPKRTKFirmware#{0}",UAV.Properties.Resources.TextUpdatePPKRTK),
                string.Format("PPKProcessing#{0}",UAV.Properties.Resources.TextPPKProcessing),
                "|#|",
                string.Format("LoadLogroute#{0}",UAV.Properties.Resources.TextLoadMission),
                string.Format("ExportLogroute#{0}",UAV.Properties.Resources.TextSaveMission),
                string.Format("PosDownload#{0}",UAV.Properties.Resources.TextExportPos),
                "|#|",
                string.Format("map#{0}",UAV.Properties.Resources.TextMap),
                string.Format("SaveMapControl#{0}",UAV.Properties.Resources.TextSaveMap),
                string.Format("CorrectMapLocation#{0}",UAV.Properties.Resources.TextMapOffset),
                string.Format("TerrainMap#{0}",UAV.Properties.Resources.TextUseTerrain),
                string.Format("SearchLocation#{0}",UAV.Properties.Resources.TextSearchLocation),
                "|#|",
                string.Format("ImportKml#{0}",UAV.Properties.Resources.TextImportKml),
                string.Format("ExportKmlFile#{0}",UAV.Properties.Resources.TextExportKml),
                "|#|",
                string.Format("ExportLog#{0}",UAV.Properties.Resources.TextExportLog),
                string.Format("LogPlayBack#{0}",UAV.Properties.Resources.TextLogPlayBack),
                string.Format("LogPlayAnalysis#{0}",UAV.Properties.Resources.TextLogAnalysis),
                string.Format("DataAnalysis#{0}",UAV.Properties.Resources.TextRealTimeDataAnalysis),
                string.Format("ReadWaypointsFromLog#{0}",UAV.Properties.Resources.TextReadWaypointsFromLog),
                "|#|",
                string.Format("GCSLOG#{0}",UAV.Properties.Resources.TextTelemetricData),
                "|#|",
                string.Format("ShowDeviceState#{0}",UAV.Properties.Resources.TextDeviceState),
                string.Format("FlightControlSetting#{0}",UAV.Properties.Resources.TextAutopilotSettings),
                string.Format("ParamsSetting#{0}",UAV.Properties.Resources.TextAutopilotParameter),
                "|#|",
                string.Format("SystemSettings#{0}",UAV.Properties.Resources.TextSystemSettings),
                string.Format("WinClose#{0}",UAV.Properties.Resources.TextExit),
            };
            try
            {
                // AppSettings yields null for a missing key, so the GCSLOG entry is kept only when
                // GcslogRetrans is exactly "true"; the same setting decides whether
                // AddItemSystemSettings adds the primary/secondary submenu, so both appear
                // together.
                if (ConfigurationManager.AppSettings["GcslogRetrans"] != "true")
                {
                    ArrayList list = new ArrayList(itemText);
                    // The rebuilt string equals the array entry because both format the same
                    // resource. Only the GCSLOG entry is removed; the "|#|" entries on either side
                    // stay, so two separators end up next to each other.
                    list.Remove(string.Format("GCSLOG#{0}", UAV.Properties.Resources.TextTelemetricData));
                    itemText = (string[])list.ToArray(typeof(string));
                }
            }
            catch (Exception)
            {
                Console.WriteLine("GcslogRetrans 22 error");
            }
            itemTexts = itemText;
            SetMenuItem();
            // The builders do not depend on each other, only on the top-level items created just
            // above.
            AddItemMap();
            AddItemCorrectMap();
            AddItemTerrainMap();
            AddItemDownloadLog();
            AddItemSystemSettings();
        }
        /// <summary>
        /// Assigning this rebuilds only the top-level items through SetMenuItem; the map, offset,
        /// terrain, log and settings submenus are added solely by SetMenu, so items created through
        /// this setter have no children.
        /// </summary>
        public string[] ItemTexts
        {
            get { return itemTexts; }
            set
            {
                itemTexts = value;
                SetMenuItem();
            }
        }
        /// <summary>
        /// Turns itemTexts into top-level items. For "ConnectRTK#Connect RTK", Split gives
        /// ["ConnectRTK", "Connect RTK"], so the item gets Name ConnectRTK and that header; "|#|"
        /// gives ["|", "|"] and becomes a separator.
        /// </summary>
        private void SetMenuItem()
        {
            if (itemTexts == null) return;

            // Clearing first lets the method run repeatedly without duplicating items; any
            // submenus, check marks and visibility changes on the old items go with them.
            this.Items.Clear();

            MenuItem menuItem = new MenuItem();
            for (int i = 0; i < itemTexts.Length; i++)
            {
                try
                {
                    // An entry without '#' has no second element, so items[1] throws and the empty
                    // catch skips just that entry; a header that itself contains '#' is cut at
                    // that point, since only items[1] is used.
                    string[] items = itemTexts[i].Split('#');
                    // A second field of "|" is the separator marker; whatever precedes it is
                    // ignored.
                    if (items[1] != "|")
                    {
                        menuItem = new MenuItem();
                        menuItem.Header = items[1];
                        menuItem.Name = items[0];
                        menuItem.VerticalAlignment = VerticalAlignment.Center;
                        menuItem.Click += new RoutedEventHandler(MenuItemClick);
                        menuItem.Style = resourceDictionary["MyMenuItem"] as Style;
                        
                        // AddChild places the item in Items, the same collection separators are
                        // added to directly, so the final order follows itemTexts.
                        this.AddChild(menuItem);
                    }
                    else
                    {
                        AddtoolStripSeparator(Items);
                    }

                }
                catch { }
            }
        }
        /// <summary>
        /// Appends a styled separator to the given collection; any exception is caught and its
        /// message dropped, so a failure only omits that separator.
        /// </summary>
        private void AddtoolStripSeparator(ItemCollection cms)
        {
            try
            {
                Separator separator = new Separator();
                separator.Style = resourceDictionary["MySeparatorStyle"] as Style;
                cms.Add(separator);
            }
            catch (Exception EE) { string x = EE.Message; }
        }
        /// <summary>
        /// Shared Click handler for command items: the item's Name is the command key, so clicking
        /// the item built from "WinClose#..." calls CStaticApp.CallFunc("WinClose").
        /// </summary>
        private void MenuItemClick(object sender, RoutedEventArgs e)
        {
            MenuItem mitem = (MenuItem)sender;
            CStaticApp.CallFunc(mitem.Name);
        }
        /// <summary>
        /// Handles both Checked and Unchecked for the checkable System Settings items, so IsChecked
        /// already holds the new state when this runs. Each recognised Name applies the state
        /// through CStaticApp.cdapp, except SoftwareUpdateTip, which only writes config, and then
        /// stores "true" or "false" under its config key. It also runs when the SetShow* methods
        /// change IsChecked in code, so syncing a mark from saved settings re-applies the setting
        /// and rewrites the same value.
        /// </summary>
        private void MenuItemCheck(object sender, RoutedEventArgs e)
        {
            try
            {
                MenuItem mitem = (MenuItem)sender;
                // Config keys per item: SoftwareUpdateTip uses update_gcs_enable, ShowUndoRedoBtn
                // show_undoredo_btn, ShowCalculatorBtn show_Calculator_btn, ShowICEBtn
                // show_ice_btn, ShowPODBtn show_pod_btn, ShowTakeoffLandWaypointProperty
                // TakeoffLandWaypointProperty, ShowCoordTransBtn show_CoordTrans_btn,
                // ShowRelCoordsModifyBtn show_RelCoordsModify_btn; the keys differ in case and
                // form, so copy them exactly.
                if (mitem.Name == "SoftwareUpdateTip")
                {
                    if (mitem.IsChecked)
                    {
                        CStaticApp.config["update_gcs_enable"] = "true";
                    }
                    else
                    {
                        CStaticApp.config["update_gcs_enable"] = "false";
                    }
                }
                if (mitem.Name == "ShowUndoRedoBtn")
                {
                    if (mitem.IsChecked)
                    {
                        // In every branch the cdapp call comes before the config write, so if that
                        // call throws, the catch below skips the write and the stored value stays
                        // as it was.
                        CStaticApp.cdapp.ShowUndoRedo(true);
                        CStaticApp.config["show_undoredo_btn"] = "true";
                    }
                    else
                    {
                        CStaticApp.cdapp.ShowUndoRedo(false);
                        CStaticApp.config["show_undoredo_btn"] = "false";
                    }
                }
                if (mitem.Name == "ShowCalculatorBtn")
                {
                    if (mitem.IsChecked)
                    {
                        CStaticApp.cdapp.ShowCalculator(true);
                        CStaticApp.config["show_Calculator_btn"] = "true";
                    }
                    else
                    {
                        CStaticApp.cdapp.ShowCalculator(false);
                        CStaticApp.config["show_Calculator_btn"] = "false";
                    }
                }
                if (mitem.Name == "ShowICEBtn")
                {
                    if (mitem.IsChecked)
                    {
                        CStaticApp.cdapp.ShowIce(true);
                        CStaticApp.config["show_ice_btn"] = "true";
                    }
                    else
                    {
                        CStaticApp.cdapp.ShowIce(false);
                        CStaticApp.config["show_ice_btn"] = "false";
                    }
                }
                if (mitem.Name == "ShowPODBtn")
                {
                    if (mitem.IsChecked)
                    {
                        CStaticApp.cdapp.ShowPod(true);
                        CStaticApp.config["show_pod_btn"] = "true";
                    }
                    else
                    {
                        CStaticApp.cdapp.ShowPod(false);
                        CStaticApp.config["show_pod_btn"] = "false";
                    }
                }
                if (mitem.Name == "ShowTakeoffLandWaypointProperty")
                {
                    if (mitem.IsChecked)
                    {
                        CStaticApp.cdapp.ShowAdvanceProperty(true);
                        CStaticApp.config["TakeoffLandWaypointProperty"] = "true";
                    }
                    else
                    {
                        CStaticApp.cdapp.ShowAdvanceProperty(false);
                        CStaticApp.config["TakeoffLandWaypointProperty"] = "false";
                    }
                }
                if (mitem.Name == "ShowCoordTransBtn")
                {
                    if (mitem.IsChecked)
                    {
                        CStaticApp.cdapp.ShowCoordTrans(true);
                        CStaticApp.config["show_CoordTrans_btn"] = "true";
                    }
                    else
                    {
                        CStaticApp.cdapp.ShowCoordTrans(false);
                        CStaticApp.config["show_CoordTrans_btn"] = "false";
                    }
                }
                if (mitem.Name == "ShowRelCoordsModifyBtn")
                {
                    if (mitem.IsChecked)
                    {
                        CStaticApp.cdapp.ShowRelCoordsModify(true);
                        CStaticApp.config["show_RelCoordsModify_btn"] = "true";
                    }
                    else
                    {
                        CStaticApp.cdapp.ShowRelCoordsModify(false);
                        CStaticApp.config["show_RelCoordsModify_btn"] = "false";
                    }
                }
            }
            catch (Exception ex)
            {
            }
        }
        /// <summary>
        /// Click handler for DEM server entries: Tag holds the SRTMSERVER value as a decimal
        /// string, which goes to ChangeDemServer and then moves the check mark; if ChangeDemServer
        /// throws, the mark is left where it was.
        /// </summary>
        private void DemServerItemClick(object sender, RoutedEventArgs e)
        {
            MenuItem mitem = (MenuItem)sender;
            try
            {
                CStaticApp.cdapp.ChangeDemServer(mitem.Tag.ToString());
                SetSelectedDemServer(mitem.Tag.ToString());
            }
            catch (Exception ex)
            {
            }
        }
        /// <summary>
        /// Click handler for the primary/secondary entries: Tag is "Main" or "Assistant", passed
        /// unchanged to ChangMainAssistant and then to SetMainAssistant, which checks that entry
        /// and unchecks the other.
        /// </summary>
        private void MainAssistantItemClick(object sender, RoutedEventArgs e)
        {
            MenuItem mitem = (MenuItem)sender;
            try
            {
                CStaticApp.cdapp.ChangMainAssistant(mitem.Tag.ToString());
                SetMainAssistant(mitem.Tag.ToString());
            }
            catch (Exception ex)
            {
            }
        }
        /// <summary>
        /// Adds the set and reset offset commands under the CorrectMapLocation item; both go
        /// through MenuItemClick, so CallFunc receives SetMapCorrection or ResetMapCorrection.
        /// </summary>
        public void AddItemCorrectMap()
        {
            MenuItem MenuItemCorrectMap = null;
            // The loop keeps the last match. The parent is required here: without a
            // CorrectMapLocation item the variable stays null and the first Items.Add throws
            // NullReferenceException out of SetMenu.
            foreach (var item in Items)
            {
                if (item is MenuItem)
                {
                    if (((MenuItem)item).Name == "CorrectMapLocation")
                    {
                        MenuItemCorrectMap = (MenuItem)item;
                    }
                }
            }
            MenuItem menuItem = new MenuItem();
            menuItem.Header = UAV.Properties.Resources.TextSetMapOffset;
            menuItem.Name = "SetMapCorrection";
            menuItem.Click += new RoutedEventHandler(MenuItemClick);
            menuItem.Style = resourceDictionary["MyMenuItem"] as Style;
            MenuItemCorrectMap.Items.Add(menuItem);

            menuItem = new MenuItem();
            menuItem.Header = UAV.Properties.Resources.TextResetMapOffset;
            menuItem.Name = "ResetMapCorrection";
            menuItem.Click += new RoutedEventHandler(MenuItemClick);
            menuItem.Style = resourceDictionary["MyMenuItem"] as Style;
            MenuItemCorrectMap.Items.Add(menuItem);
        }
        /// <summary>
        /// Adds the ExportGcsFlightLog and ExportFmuFlightLog commands under ExportLog, dispatched
        /// by Name through MenuItemClick; as with the offset submenu, an ExportLog item must exist
        /// or the first Add throws.
        /// </summary>
        public void AddItemDownloadLog()
        {
            MenuItem menuItemDownloadLog = null;
            foreach (var item in Items)
            {
                if (item is MenuItem)
                {
                    if (((MenuItem)item).Name == "ExportLog")
                    {
                        menuItemDownloadLog = (MenuItem)item;
                    }
                }
            }
            MenuItem menuItem = new MenuItem();
            menuItem.Header = UAV.Properties.Resources.TextGcsFlightLog;
            menuItem.Name = "ExportGcsFlightLog";
            menuItem.Click += new RoutedEventHandler(MenuItemClick);
            menuItem.Style = resourceDictionary["MyMenuItem"] as Style;
            menuItemDownloadLog.Items.Add(menuItem);

            menuItem = new MenuItem();
            menuItem.Header = UAV.Properties.Resources.TextExportFmuFlightLog;
            menuItem.Name = "ExportFmuFlightLog";
            menuItem.Click += new RoutedEventHandler(MenuItemClick);
            menuItem.Style = resourceDictionary["MyMenuItem"] as Style;
            menuItemDownloadLog.Items.Add(menuItem);
        }
        /// <summary>
        /// Adds UseTerrain and TerrainSetting under TerrainMap; this builder checks for the parent,
        /// so without a TerrainMap item nothing is added and nothing throws.
        /// </summary>
        public void AddItemTerrainMap()
        {
            MenuItem MenuItemTerrainMap = null;
            foreach (var item in Items)
            {
                if (item is MenuItem)
                {
                    if (((MenuItem)item).Name == "TerrainMap")
                    {
                        MenuItemTerrainMap = (MenuItem)item;
                    }
                }
            }
            if (MenuItemTerrainMap != null)
            {
                MenuItem menuItemUseTerrain = new MenuItem();
                // This fixed Chinese header is not taken from resources, so it is the same in
                // every culture; SetShowUseTerrain later switches it between this text and a
                // second fixed string.
                menuItemUseTerrain.Header = "显示地形";
                menuItemUseTerrain.Name = "UseTerrain";
                menuItemUseTerrain.Click += new RoutedEventHandler(MenuItemClick);
                menuItemUseTerrain.Style = resourceDictionary["MyMenuItem"] as Style;
                MenuItemTerrainMap.Items.Add(menuItemUseTerrain);

                
                MenuItem menuItem = new MenuItem();
                menuItem.Header = UAV.Properties.Resources.TextDisplaySettings;
                menuItem.Name = "TerrainSetting";
                menuItem.Click += new RoutedEventHandler(MenuItemClick);
                menuItem.Style = resourceDictionary["MyMenuItem"] as Style;
                MenuItemTerrainMap.Items.Add(menuItem);
            }
        }
        /// <summary>
        /// Builds the SystemSettings submenu in a fixed order: eight checkable toggles handled by
        /// MenuItemCheck, the SetTiandituMapKey and VoicePrompts commands, an optional NMEA
        /// command, an optional MainAssistant submenu and the DEM server submenu. Every block tests
        /// the parent separately, so a missing SystemSettings item adds nothing. The Set* methods
        /// below locate these children by Name, so names here and there must match.
        /// </summary>
        public void AddItemSystemSettings()
        {
            MenuItem MenuItemSystemSettings = null;
            foreach (var item in Items)
            {
                if (item is MenuItem)
                {
                    if (((MenuItem)item).Name == "SystemSettings")
                    {
                        MenuItemSystemSettings = (MenuItem)item;
                    }
                }
            }
            if (MenuItemSystemSettings != null)
            {
                MenuItem menuItemSoftwareUpdateTip = new MenuItem();
                menuItemSoftwareUpdateTip.Header = UAV.Properties.Resources.TextGCSUpdateEnable;
                menuItemSoftwareUpdateTip.Name = "SoftwareUpdateTip";
                // IsCheckable lets a click toggle IsChecked, and both Checked and Unchecked go to
                // MenuItemCheck; the item starts unchecked until SetGCSUpdateTipCheck sets it.
                menuItemSoftwareUpdateTip.IsCheckable = true;
                menuItemSoftwareUpdateTip.Checked += new RoutedEventHandler(MenuItemCheck);
                menuItemSoftwareUpdateTip.Unchecked += new RoutedEventHandler(MenuItemCheck);
                menuItemSoftwareUpdateTip.Style = resourceDictionary["MyMenuItem"] as Style;
                MenuItemSystemSettings.Items.Add(menuItemSoftwareUpdateTip);
            }
            if (MenuItemSystemSettings != null)
            {
                MenuItem menuItemShowUndoRedoBtn = new MenuItem();
                menuItemShowUndoRedoBtn.Header = UAV.Properties.Resources.TextShowUndoRedoBtn;
                menuItemShowUndoRedoBtn.Name = "ShowUndoRedoBtn";
                menuItemShowUndoRedoBtn.IsCheckable = true;
                menuItemShowUndoRedoBtn.Checked += new RoutedEventHandler(MenuItemCheck);
                menuItemShowUndoRedoBtn.Unchecked += new RoutedEventHandler(MenuItemCheck);
                menuItemShowUndoRedoBtn.Style = resourceDictionary["MyMenuItem"] as Style;
                MenuItemSystemSettings.Items.Add(menuItemShowUndoRedoBtn);
            }
            if (MenuItemSystemSettings != null)
            {
                MenuItem menuItemShowCalculatorBtn = new MenuItem();
                menuItemShowCalculatorBtn.Header = UAV.Properties.Resources.TextDisplaysComputeToolButton;
                menuItemShowCalculatorBtn.Name = "ShowCalculatorBtn";
                menuItemShowCalculatorBtn.IsCheckable = true;
                menuItemShowCalculatorBtn.Checked += new RoutedEventHandler(MenuItemCheck);
                menuItemShowCalculatorBtn.Unchecked += new RoutedEventHandler(MenuItemCheck);
                menuItemShowCalculatorBtn.Style = resourceDictionary["MyMenuItem"] as Style;
                MenuItemSystemSettings.Items.Add(menuItemShowCalculatorBtn);
            }
            if (MenuItemSystemSettings != null)
            {
                MenuItem menuItemShowICEBtn = new MenuItem();
                menuItemShowICEBtn.Header = UAV.Properties.Resources.TextDisplaysICEToolButton;
                menuItemShowICEBtn.Name = "ShowICEBtn";
                menuItemShowICEBtn.IsCheckable = true;
                menuItemShowICEBtn.Checked += new RoutedEventHandler(MenuItemCheck);
                menuItemShowICEBtn.Unchecked += new RoutedEventHandler(MenuItemCheck);
                menuItemShowICEBtn.Style = resourceDictionary["MyMenuItem"] as Style;
                MenuItemSystemSettings.Items.Add(menuItemShowICEBtn);
            }
            if (MenuItemSystemSettings != null)
            {
                MenuItem menuItemShowPODBtn = new MenuItem();
                menuItemShowPODBtn.Header = UAV.Properties.Resources.TextDisplaysPodToolButton;
                menuItemShowPODBtn.Name = "ShowPODBtn";
                menuItemShowPODBtn.IsCheckable = true;
                menuItemShowPODBtn.Checked += new RoutedEventHandler(MenuItemCheck);
                menuItemShowPODBtn.Unchecked += new RoutedEventHandler(MenuItemCheck);
                menuItemShowPODBtn.Style = resourceDictionary["MyMenuItem"] as Style;
                MenuItemSystemSettings.Items.Add(menuItemShowPODBtn);
            }
            if (MenuItemSystemSettings != null)
            {
                MenuItem menuItemShowTakeoffLandWaypointProperty = new MenuItem();
                menuItemShowTakeoffLandWaypointProperty.Header = UAV.Properties.Resources.TextDisplaysAdvancedLandingProperties;
                menuItemShowTakeoffLandWaypointProperty.Name = "ShowTakeoffLandWaypointProperty";
                menuItemShowTakeoffLandWaypointProperty.IsCheckable = true;
                menuItemShowTakeoffLandWaypointProperty.Checked += new RoutedEventHandler(MenuItemCheck);
                menuItemShowTakeoffLandWaypointProperty.Unchecked += new RoutedEventHandler(MenuItemCheck);
                menuItemShowTakeoffLandWaypointProperty.Style = resourceDictionary["MyMenuItem"] as Style;
                MenuItemSystemSettings.Items.Add(menuItemShowTakeoffLandWaypointProperty);
            }
            if (MenuItemSystemSettings != null)
            {
                MenuItem menuItemShowCoordTransBtn = new MenuItem();
                menuItemShowCoordTransBtn.Header = UAV.Properties.Resources.TextDisplayCoordinateConversionButtons;
                menuItemShowCoordTransBtn.Name = "ShowCoordTransBtn";
                menuItemShowCoordTransBtn.IsCheckable = true;
                menuItemShowCoordTransBtn.Checked += new RoutedEventHandler(MenuItemCheck);
                menuItemShowCoordTransBtn.Unchecked += new RoutedEventHandler(MenuItemCheck);
                menuItemShowCoordTransBtn.Style = resourceDictionary["MyMenuItem"] as Style;
                MenuItemSystemSettings.Items.Add(menuItemShowCoordTransBtn);
            }
            if (MenuItemSystemSettings != null)
            {
                MenuItem menuItemShowRelCoordsModifyBtn = new MenuItem();
                menuItemShowRelCoordsModifyBtn.Header = UAV.Properties.Resources.TextDisplayRelativeCoordinateEditorButton;
                menuItemShowRelCoordsModifyBtn.Name = "ShowRelCoordsModifyBtn";
                menuItemShowRelCoordsModifyBtn.IsCheckable = true;
                menuItemShowRelCoordsModifyBtn.Checked += new RoutedEventHandler(MenuItemCheck);
                menuItemShowRelCoordsModifyBtn.Unchecked += new RoutedEventHandler(MenuItemCheck);
                menuItemShowRelCoordsModifyBtn.Style = resourceDictionary["MyMenuItem"] as Style;
                MenuItemSystemSettings.Items.Add(menuItemShowRelCoordsModifyBtn);
            }
            if (MenuItemSystemSettings != null)
            {
                // SetTiandituMapKey and VoicePrompts are plain commands, not toggles, so their
                // clicks reach CallFunc by Name through MenuItemClick.
                MenuItem SetTiandituMapKey = new MenuItem();
                SetTiandituMapKey.Header = UAV.Properties.Resources.TextSetTiandituKey;
                SetTiandituMapKey.Name = "SetTiandituMapKey";
                SetTiandituMapKey.Click += new RoutedEventHandler(MenuItemClick);
                SetTiandituMapKey.Style = resourceDictionary["MyMenuItem"] as Style;
                MenuItemSystemSettings.Items.Add(SetTiandituMapKey);
            }
            if (MenuItemSystemSettings != null)
            {
                MenuItem VoicePromptsBtn = new MenuItem();
                VoicePromptsBtn.Header = UAV.Properties.Resources.TextDisplaysVoicePromtsToolButton;
                VoicePromptsBtn.Name = "VoicePrompts";
                VoicePromptsBtn.Click += new RoutedEventHandler(MenuItemClick);
                VoicePromptsBtn.Style = resourceDictionary["MyMenuItem"] as Style;
                MenuItemSystemSettings.Items.Add(VoicePromptsBtn);
            }
            if (MenuItemSystemSettings != null)
            {
                try
                {
                    // The NMEA item appears only when the NmeaOutput setting is exactly "true"; a
                    // missing key yields null and leaves it out.
                    if (ConfigurationManager.AppSettings["NmeaOutput"] == "true")
                    {
                        MenuItem menuItemNmeaOutput = new MenuItem();
                        menuItemNmeaOutput.Header = "NMEA";
                        menuItemNmeaOutput.Name = "NmeaOutput";
                        menuItemNmeaOutput.Click += new RoutedEventHandler(MenuItemClick);
                        menuItemNmeaOutput.Style = resourceDictionary["MyMenuItem"] as Style;
                        MenuItemSystemSettings.Items.Add(menuItemNmeaOutput);
                    }
                }
                catch
                {
                }
            }
            if (MenuItemSystemSettings != null)
            {
                try
                {
                    if (ConfigurationManager.AppSettings["GcslogRetrans"] == "true")
                    {
                        // The MainAssistant parent has no Click handler; only its two children,
                        // tagged "Main" and "Assistant", act, and neither is checked until
                        // SetMainAssistant runs.
                        MenuItem menuItemMainAssistant = new MenuItem();
                        menuItemMainAssistant.Header = UAV.Properties.Resources.TextPrimaryAndSecondaryGCS;
                        menuItemMainAssistant.Name = "MainAssistant";
                        menuItemMainAssistant.Style = resourceDictionary["MyMenuItem"] as Style;
                        MenuItemSystemSettings.Items.Add(menuItemMainAssistant);
                        MenuItem menuItemMain = new MenuItem();
                        menuItemMain.Header = UAV.Properties.Resources.TextPrimaryGCS;
                        menuItemMain.Tag = "Main";
                        menuItemMain.Click += new RoutedEventHandler(MainAssistantItemClick);
                        menuItemMain.Style = resourceDictionary["MyMenuItem"] as Style;               
                        menuItemMainAssistant.Items.Add(menuItemMain);
                        menuItemMain = new MenuItem();
                        menuItemMain.Header = UAV.Properties.Resources.TextSecondaryGCS;
                        menuItemMain.Tag = "Assistant";
                        menuItemMain.Click += new RoutedEventHandler(MainAssistantItemClick);
                        menuItemMain.Style = resourceDictionary["MyMenuItem"] as Style;                       
                        menuItemMainAssistant.Items.Add(menuItemMain);
                    }
                }
                catch (Exception ex)
                {
                    Console.WriteLine("Joystick ip error");
                }
            }
            if (MenuItemSystemSettings != null)
            {
                // The DEM server submenu is always added; its children are not checkable, so a
                // click never toggles a mark by itself and SetSelectedDemServer alone decides
                // which entry shows as selected.
                MenuItem menuItemDemServer = new MenuItem();
                menuItemDemServer.Header = UAV.Properties.Resources.TextDemServer;
                menuItemDemServer.Name = "DemServer";
                menuItemDemServer.Style = resourceDictionary["MyMenuItem"] as Style;
                MenuItemSystemSettings.Items.Add(menuItemDemServer);
                MenuItem menuItem;
                // One entry per SRTMSERVER value in enum order; Tag is the numeric value as a
                // string, so a member with value 2 gets Tag "2", the form SetSelectedDemServer
                // compares against, and the header is the srtm.srtmservername text for that value,
                // localized by translateServerCH.
                foreach (var server in Enum.GetValues(typeof(srtm.SRTMSERVER)))
                {
                    string key = Enum.GetName(typeof(srtm.SRTMSERVER), server);
                    string index = ((int)server).ToString();
                    menuItem = new MenuItem();
                    menuItem.Header = translateServerCH(srtm.srtmservername[(srtm.SRTMSERVER)server]);
                    menuItem.Tag = index;
                    menuItem.Click += new RoutedEventHandler(DemServerItemClick);
                    menuItem.Style = resourceDictionary["MyMenuItem"] as Style;
                    menuItemDemServer.Items.Add(menuItem);
                }
            }
        }

        /// <summary>
        /// Fills the map submenu with one entry per provider from GetItemMaps. Each entry is named
        /// "map" plus its position in that filtered list and tagged with the provider name, so
        /// MapItemClick works from the position and SetSelectedMap from the name.
        /// </summary>
        public void AddItemMap()
        {
            string[] mapItem = GetItemMaps();
            if (mapItem == null)
            {
                return;
            }
            // The variable starts as a detached MenuItem, so if no top-level item is named map the
            // provider entries go into a menu that is never shown instead of throwing.
            MenuItem MenuItemMap = new MenuItem();
            foreach (var item in Items)
            {
                if (item is MenuItem)
                {
                    if (((MenuItem)item).Name == "map")
                    {
                        MenuItemMap = (MenuItem)item;
                    }
                }
            }
            MenuItem newmi = new MenuItem();
            for (int i = 0; i < mapItem.Length; i++)
            {
                newmi = new MenuItem();
                newmi.Header = translateCH(mapItem[i]);
                // Only the position i is encoded in the name; the third matching provider becomes
                // map2, and MapItemClick turns that back into 2.
                newmi.Name = "map" + i;
                newmi.Tag = mapItem[i];
                newmi.Click += new RoutedEventHandler(MapItemClick);
                newmi.Style = resourceDictionary["MyMenuItem"] as Style;
                MenuItemMap.Items.Add(newmi);
            }
        }
        /// <summary>
        /// Returns a display name for a provider name: unchanged when Resources.Culture is en-US,
        /// otherwise a fixed Chinese label for each recognised name. Names without a case here fall
        /// back to the input, so the menu still shows something. Resources.Culture must be set,
        /// because its Name is read without a null test.
        /// </summary>
        private string translateCH(string en)
        {
            string ch = en;
            if (UAV.Properties.Resources.Culture.Name.Equals("en-US"))
            {
                return ch;
            }
            else if (en.Equals("AMap"))
            {
                ch = "高德地图";
            }
            else if (en.Equals("AMapSatellite"))
            {
                ch = "高德卫星地图";
            }
            else if (en.Equals("TiandituMap"))
            {
                ch = "天地图";
            }
            else if (en.Equals("TiandituMapSatellite"))
            {
                ch = "天地图卫星地图";
            }
            else if (en.Equals("TiandituMapHybridSatellite"))
            {
                ch = "天地图卫星混合地图";
            }  
            else if (en.Equals("BingMap"))
            {
                ch = "必应地图";
            }
            else if (en.Equals("BingSatelliteMap"))
            {
                ch = "必应卫星地图";
            }
            else if (en.Equals("BingHybridMap"))
            {
                ch = "必应卫星混合地图";
            }
            else if (en.Equals("GoogleMap"))
            {
                ch = "谷歌地图";
            }
            else if (en.Equals("GoogleSatelliteMap"))
            {
                ch = "谷歌卫星地图";
            }
            else if (en.Equals("GoogleHybridMap"))
            {
                ch = "谷歌卫星混合地图";
            }
            else if (en.Equals("GoogleTerrainMap"))
            {
                ch = "谷歌地形地图";
            }
            else if (en.Equals("GoogleChinaMap"))
            {
                ch = "谷歌中国地图";
            }
            else if (en.Equals("GoogleChinaSatelliteMap"))
            {
                ch = "谷歌中国卫星地图";
            }
            else if (en.Equals("GoogleChinaHybridMap"))
            {
                ch = "谷歌中国卫星混合地图";
            }
            else if (en.Equals("GoogleChinaTerrainMap"))
            {
                ch = "谷歌中国地形地图";
            }
            return ch;
        }
        /// <summary>
        /// Same scheme as translateCH for DEM server names: unchanged under en-US, a fixed Chinese
        /// label for the four handled names, and any other name shown as given.
        /// </summary>
        private string translateServerCH(string en)
        {
            string ch = en;
            if (UAV.Properties.Resources.Culture.Name.Equals("en-US"))
            {
                return ch;
            }
            else if (en.Equals("MainServer"))
            {
                ch = "主服务器";
            }
            else if (en.Equals("StandbyServer2"))
            {
                ch = "备用服务器2";
            }
            else if (en.Equals("StandbyServer3"))
            {
                ch = "备用服务器3";
            }
            else if (en.Equals("StandbyServer4"))
            {
                ch = "备用服务器4";
            }
            return ch;
        }
        /// <summary>
        /// Checks the DEM entry whose Tag equals index and clears all others, giving radio-button
        /// behaviour over non-checkable items. The search goes SystemSettings, then DemServer, then
        /// its children; if either parent is missing nothing changes, and an index that matches no
        /// Tag clears every mark.
        /// </summary>
        public void SetSelectedDemServer(string index)
        {
            MenuItem MenuItemSystemSettings = null;
            foreach (var item in Items)
            {
                if (item is MenuItem)
                {
                    if (((MenuItem)item).Name == "SystemSettings")
                    {
                        MenuItemSystemSettings = (MenuItem)item;
                        break;
                    }
                }
            }
            if (MenuItemSystemSettings != null)
            {
                MenuItem MenuItemDemServer = null;
                foreach (var item in MenuItemSystemSettings.Items)
                {
                    if (item is MenuItem)
                    {
                        if (((MenuItem)item).Name == "DemServer")
                        {
                            MenuItemDemServer = (MenuItem)item;
                            break;
                        }
                    }
                }
                if (MenuItemDemServer != null)
                {
                    //打钩选中状态
                    foreach (var item in MenuItemDemServer.Items)
                    {
                        if (item is MenuItem)
                        {
                            // The cast holds because every DEM entry's Tag is set to a string;
                            // string == compares by value, so "2" matches the Tag created for enum
                            // value 2.
                            if ((string)((MenuItem)item).Tag == index)
                            {
                                if (!((MenuItem)item).IsChecked)
                                {
                                    ((MenuItem)item).IsChecked = true;
                                }
                            }
                            else
                            {
                                if (((MenuItem)item).IsChecked)
                                {
                                    ((MenuItem)item).IsChecked = false;
                                }
                            }
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Same radio-style marking for the MainAssistant children, matched on the "Main" or
        /// "Assistant" Tag; it changes anything only when GcslogRetrans caused that submenu to be
        /// built.
        /// </summary>
        public void SetMainAssistant(string index)
        {
            MenuItem MenuItemSystemSettings = null;
            foreach (var item in Items)
            {
                if (item is MenuItem)
                {
                    if (((MenuItem)item).Name == "SystemSettings")
                    {
                        MenuItemSystemSettings = (MenuItem)item;
                        break;
                    }
                }
            }
            if (MenuItemSystemSettings != null)
            {
                MenuItem MenuItemMainAssistant = null;
                foreach (var item in MenuItemSystemSettings.Items)
                {
                    if (item is MenuItem)
                    {
                        if (((MenuItem)item).Name == "MainAssistant")
                        {
                            MenuItemMainAssistant = (MenuItem)item;
                            break;
                        }
                    }
                }
                if (MenuItemMainAssistant != null)
                {
                    //打钩选中状态
                    foreach (var item in MenuItemMainAssistant.Items)
                    {
                        if (item is MenuItem)
                        {
                            if ((string)((MenuItem)item).Tag == index)
                            {
                                if (!((MenuItem)item).IsChecked)
                                {
                                    ((MenuItem)item).IsChecked = true;
                                }
                            }
                            else
                            {
                                if (((MenuItem)item).IsChecked)
                                {
                                    ((MenuItem)item).IsChecked = false;
                                }
                            }
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Checks the map entry whose Tag equals the provider name and unchecks the rest. Matching
        /// is by name, not by the mapN position, and a name not in the filtered provider list
        /// clears every mark.
        /// </summary>
        public void SetSelectedMap(string map)
        {
            MenuItem MenuItemMap = null;
            foreach (var item in Items)
            {
                if (item is MenuItem)
                {
                    if (((MenuItem)item).Name == "map")
                    {
                        MenuItemMap = (MenuItem)item;
                        break;
                    }
                }
            }
            if (MenuItemMap != null)
            {
                //打钩选中状态
                foreach (var item in MenuItemMap.Items)
                {
                    if (item is MenuItem)
                    {
                        if ((string)((MenuItem)item).Tag == map)
                        {
                            if (!((MenuItem)item).IsChecked)
                            {
                                ((MenuItem)item).IsChecked = true;
                            }
                        }
                        else
                        {
                            if (((MenuItem)item).IsChecked)
                            {
                                ((MenuItem)item).IsChecked = false;
                            }
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Sets the SoftwareUpdateTip mark. A real change raises Checked or Unchecked, so
        /// MenuItemCheck runs and writes update_gcs_enable; setting the value it already has raises
        /// neither event.
        /// </summary>
        public void SetGCSUpdateTipCheck(bool check)
        {
            MenuItem MenuItemSystemSettings = null;
            foreach (var item in Items)
            {
                if (item is MenuItem)
                {
                    if (((MenuItem)item).Name == "SystemSettings")
                    {
                        MenuItemSystemSettings = (MenuItem)item;
                        break;
                    }
                }
            }
            if (MenuItemSystemSettings != null)
            {
                foreach (var item in MenuItemSystemSettings.Items)
                {
                    if (item is MenuItem)
                    {
                        if (((MenuItem)item).Name == "SoftwareUpdateTip")
                        {
                            ((MenuItem)item).IsChecked = check;
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Syncs the ShowUndoRedoBtn mark; a real change triggers MenuItemCheck, so
        /// SetShowUndoRedo(true) on an unchecked item calls ShowUndoRedo(true) and stores "true"
        /// under show_undoredo_btn.
        /// </summary>
        public void SetShowUndoRedo(bool show)
        {
            MenuItem MenuItemSystemSettings = null;
            foreach (var item in Items)
            {
                if (item is MenuItem)
                {
                    if (((MenuItem)item).Name == "SystemSettings")
                    {
                        MenuItemSystemSettings = (MenuItem)item;
                        break;
                    }
                }
            }
            if (MenuItemSystemSettings != null)
            {
                foreach (var item in MenuItemSystemSettings.Items)
                {
                    if (item is MenuItem)
                    {
                        if (((MenuItem)item).Name == "ShowUndoRedoBtn")
                        {
                            ((MenuItem)item).IsChecked = show;
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Same pattern for ShowCalculatorBtn: a change in the mark runs MenuItemCheck, which calls
        /// ShowCalculator and writes show_Calculator_btn.
        /// </summary>
        public void SetShowCalculator(bool show)
        {
            MenuItem MenuItemSystemSettings = null;
            foreach (var item in Items)
            {
                if (item is MenuItem)
                {
                    if (((MenuItem)item).Name == "SystemSettings")
                    {
                        MenuItemSystemSettings = (MenuItem)item;
                        break;
                    }
                }
            }
            if (MenuItemSystemSettings != null)
            {
                foreach (var item in MenuItemSystemSettings.Items)
                {
                    if (item is MenuItem)
                    {
                        if (((MenuItem)item).Name == "ShowCalculatorBtn")
                        {
                            ((MenuItem)item).IsChecked = show;
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Same pattern for ShowICEBtn: a change runs MenuItemCheck, which calls ShowIce and writes
        /// show_ice_btn.
        /// </summary>
        public void SetShowICE(bool show)
        {
            MenuItem MenuItemSystemSettings = null;
            foreach (var item in Items)
            {
                if (item is MenuItem)
                {
                    if (((MenuItem)item).Name == "SystemSettings")
                    {
                        MenuItemSystemSettings = (MenuItem)item;
                        break;
                    }
                }
            }
            if (MenuItemSystemSettings != null)
            {
                foreach (var item in MenuItemSystemSettings.Items)
                {
                    if (item is MenuItem)
                    {
                        if (((MenuItem)item).Name == "ShowICEBtn")
                        {
                            ((MenuItem)item).IsChecked = show;
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Same pattern for ShowPODBtn: a change runs MenuItemCheck, which calls ShowPod and writes
        /// show_pod_btn.
        /// </summary>
        public void SetShowPOD(bool show)
        {
            MenuItem MenuItemSystemSettings = null;
            foreach (var item in Items)
            {
                if (item is MenuItem)
                {
                    if (((MenuItem)item).Name == "SystemSettings")
                    {
                        MenuItemSystemSettings = (MenuItem)item;
                        break;
                    }
                }
            }
            if (MenuItemSystemSettings != null)
            {
                foreach (var item in MenuItemSystemSettings.Items)
                {
                    if (item is MenuItem)
                    {
                        if (((MenuItem)item).Name == "ShowPODBtn")
                        {
                            ((MenuItem)item).IsChecked = show;
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Same pattern for ShowTakeoffLandWaypointProperty: a change calls ShowAdvanceProperty and
        /// writes the TakeoffLandWaypointProperty key through MenuItemCheck.
        /// </summary>
        public void SetShowTakeoffLandingProperty(bool show)
        {
            MenuItem MenuItemSystemSettings = null;
            foreach (var item in Items)
            {
                if (item is MenuItem)
                {
                    if (((MenuItem)item).Name == "SystemSettings")
                    {
                        MenuItemSystemSettings = (MenuItem)item;
                        break;
                    }
                }
            }
            if (MenuItemSystemSettings != null)
            {
                foreach (var item in MenuItemSystemSettings.Items)
                {
                    if (item is MenuItem)
                    {
                        if (((MenuItem)item).Name == "ShowTakeoffLandWaypointProperty")
                        {
                            ((MenuItem)item).IsChecked = show;
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Same pattern for ShowCoordTransBtn: a change calls ShowCoordTrans and writes
        /// show_CoordTrans_btn through MenuItemCheck.
        /// </summary>
        public void SetShowCoordTrans(bool show)
        {
            MenuItem MenuItemSystemSettings = null;
            foreach (var item in Items)
            {
                if (item is MenuItem)
                {
                    if (((MenuItem)item).Name == "SystemSettings")
                    {
                        MenuItemSystemSettings = (MenuItem)item;
                        break;
                    }
                }
            }
            if (MenuItemSystemSettings != null)
            {
                foreach (var item in MenuItemSystemSettings.Items)
                {
                    if (item is MenuItem)
                    {
                        if (((MenuItem)item).Name == "ShowCoordTransBtn")
                        {
                            ((MenuItem)item).IsChecked = show;
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Same pattern for ShowRelCoordsModifyBtn: a change calls ShowRelCoordsModify and writes
        /// show_RelCoordsModify_btn through MenuItemCheck.
        /// </summary>
        public void SetShowRelCoordsModify(bool show)
        {
            MenuItem MenuItemSystemSettings = null;
            foreach (var item in Items)
            {
                if (item is MenuItem)
                {
                    if (((MenuItem)item).Name == "SystemSettings")
                    {
                        MenuItemSystemSettings = (MenuItem)item;
                        break;
                    }
                }
            }
            if (MenuItemSystemSettings != null)
            {
                foreach (var item in MenuItemSystemSettings.Items)
                {
                    if (item is MenuItem)
                    {
                        if (((MenuItem)item).Name == "ShowRelCoordsModifyBtn")
                        {
                            ((MenuItem)item).IsChecked = show;
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Picks the providers offered in the map submenu: every provider in MapProviders.List
        /// whose Name contains TiandituMap, AMap, Bing or Google, kept in list order. Contains is
        /// an ordinal, case-sensitive test, so a name such as BingHybridMap is kept while one
        /// differing only in case is not. Positions in the returned array are the indexes later
        /// passed to ChangeMap.
        /// </summary>
        private string[] GetItemMaps()
        {
            List<GMapProvider> list = MapProviders.List;
            List<string> namelist = new List<string>();
            List<GMapProvider> showlist = new List<GMapProvider>();
            for (int i = 0; i < list.Count; i++)
            {
                if (list[i].Name.Contains("TiandituMap") || list[i].Name.Contains("AMap") || list[i].Name.Contains("Bing") || list[i].Name.Contains("Google"))
                {
                    namelist.Add(list[i].Name);
                    showlist.Add(list[i]);
                }
            }
            return namelist.ToArray();
        }
        /// <summary>
        /// Recovers the position from the item name: "map5" becomes "5" and ChangeMap(5) is called,
        /// 5 being the index within GetItemMaps' filtered list rather than MapProviders.List. Parse
        /// or ChangeMap exceptions are caught and ignored, and this handler moves no check mark;
        /// SetSelectedMap does that separately.
        /// </summary>
        private void MapItemClick(object sender, RoutedEventArgs e)
        {
            MenuItem mitem = (MenuItem)sender;
            try
            {
                CStaticApp.cdapp.ChangeMap(int.Parse(mitem.Name.Replace("map", "")));
            }
            catch (Exception ex)
            {
            }
        }
        /// <summary>
        /// Connection state supplied by the caller; the setter refreshes the ConnectUAV and
        /// ConnectSimulator items only when the value changes, so after SetMenu rebuilds the items
        /// the state must change again before it is re-applied.
        /// </summary>
        public bool ConnectUAV
        {
            get
            {
                return bConnectUAV;
            }
            set
            {
                if (value != bConnectUAV)
                {
                    bConnectUAV = value;
                    SetConnectUAV();                   
                }
            }
        }
        /// <summary>
        /// When connected, the item matching the transport in use gets the disconnect header and
        /// the other is collapsed: ConnectUAV for SerialPort or UdpSerial, ConnectSimulator for
        /// TcpSerial. Connecting over TcpSerial, for example, collapses ConnectUAV and relabels
        /// ConnectSimulator. When disconnected, both return to their connect headers and become
        /// visible. CStaticApp.comPort.BaseStream is read while connected, so it must be set by
        /// then.
        /// </summary>
        private void SetConnectUAV()
        {
            foreach (var item in Items)
            {
                MenuItem mitem = item as MenuItem;
                if (mitem != null && mitem.Name == "ConnectUAV")
                {
                    if (bConnectUAV)
                    {
                        if ((CStaticApp.comPort.BaseStream is UAV.Comms.SerialPort) || (CStaticApp.comPort.BaseStream is UAV.Comms.UdpSerial))
                        {
                            mitem.Header = UAV.Properties.Resources.TextDisConnectProphet;
                            mitem.Visibility = System.Windows.Visibility.Visible;
                        }
                        else
                        {
                            mitem.Visibility = System.Windows.Visibility.Collapsed;
                        }
                    }
                    else
                    {
                        mitem.Header = UAV.Properties.Resources.TextConnectProphet;
                        mitem.Visibility = System.Windows.Visibility.Visible;
                    }
                }
                if (mitem != null && mitem.Name == "ConnectSimulator")
                {
                    if (bConnectUAV)
                    {
                        if ((CStaticApp.comPort.BaseStream is UAV.Comms.TcpSerial))
                        {
                            mitem.Header = UAV.Properties.Resources.TextDisConnectProphet;
                            mitem.Visibility = System.Windows.Visibility.Visible;
                        }
                        else
                        {
                            mitem.Visibility = System.Windows.Visibility.Collapsed;
                        }
                    }
                    else
                    {
                        mitem.Header = UAV.Properties.Resources.TextConnectSimulator;
                        mitem.Visibility = System.Windows.Visibility.Visible;
                    }
                    // Returning here ends the scan at ConnectSimulator, which still covers
                    // ConnectUAV because SetMenu lists ConnectUAV first; reordering the two would
                    // leave ConnectUAV unrefreshed.
                    return;
                }

            }
        }
        /// <summary>
        /// Shows or collapses the ConnectRTK item. Like the other visibility setters it acts only
        /// when the value changes, and rebuilt items start visible, so set it after SetMenu.
        /// </summary>
        public bool ConnectRTKVisible
        {
            get
            {
                return bConnectRTKVisible;
            }
            set
            {
                if (value != bConnectRTKVisible)
                {
                    bConnectRTKVisible = value;
                    SetConnectRTKVisible();
                }
            }
        }
        private void SetConnectRTKVisible()
        {
            foreach (var item in Items)
            {
                MenuItem mitem = item as MenuItem;
                if (mitem != null && mitem.Name == "ConnectRTK")
                {
                    mitem.Visibility = bConnectRTKVisible ? System.Windows.Visibility.Visible : System.Windows.Visibility.Collapsed;
                }
            }
        }
        /// <summary>
        /// Same change-only pattern for the LogPlayAnalysis item.
        /// </summary>
        public bool LogAnalysisVisible
        {
            get
            {
                return bLogAnalysisVisible;
            }
            set
            {
                if (value != bLogAnalysisVisible)
                {
                    bLogAnalysisVisible = value;
                    SetLogAnalysisVisible();
                }
            }
        }
        private void SetLogAnalysisVisible()
        {
            foreach (var item in Items)
            {
                MenuItem mitem = item as MenuItem;
                if (mitem != null && mitem.Name == "LogPlayAnalysis")
                {
                    mitem.Visibility = bLogAnalysisVisible ? System.Windows.Visibility.Visible : System.Windows.Visibility.Collapsed;
                }
            }
        }
        /// <summary>
        /// Same change-only pattern for the ReadWaypointsFromLog item.
        /// </summary>
        public bool ReadWaypointsFromLogVisible
        {
            get
            {
                return bReadWaypointsFromLogVisible;
            }
            set
            {
                if (value != bReadWaypointsFromLogVisible)
                {
                    bReadWaypointsFromLogVisible = value;
                    SetReadWaypointsFromLogVisible();
                }
            }
        }
        private void SetReadWaypointsFromLogVisible()
        {
            foreach (var item in Items)
            {
                MenuItem mitem = item as MenuItem;
                if (mitem != null && mitem.Name == "ReadWaypointsFromLog")
                {
                    mitem.Visibility = bReadWaypointsFromLogVisible ? System.Windows.Visibility.Visible : System.Windows.Visibility.Collapsed;
                }
            }
        }
        /// <summary>
        /// One flag drives both FlightControlSetting and ParamsSetting, so this setter shows or
        /// hides them together.
        /// </summary>
        public bool ParamsSettingVisible
        {
            get
            {
                return bParamsSettingVisible;
            }
            set
            {
                if (value != bParamsSettingVisible)
                {
                    bParamsSettingVisible = value;
                    SetParamsSettingVisible();
                }
            }
        }
        private void SetParamsSettingVisible()
        {
            foreach (var item in Items)
            {
                MenuItem mitem = item as MenuItem;
                if (mitem != null && mitem.Name == "FlightControlSetting")
                {
                    mitem.Visibility = bParamsSettingVisible ? System.Windows.Visibility.Visible : System.Windows.Visibility.Collapsed;
                }
                else if (mitem != null && mitem.Name == "ParamsSetting")
                {
                    mitem.Visibility = bParamsSettingVisible ? System.Windows.Visibility.Visible : System.Windows.Visibility.Collapsed;
                }
            }
        }
        /// <summary>
        /// Switches the UseTerrain header between two fixed Chinese strings: true restores the text
        /// given at creation, false sets the other. Only the header changes; the Name stays
        /// UseTerrain, so CallFunc gets the same key either way. The search stops at the first
        /// UseTerrain child.
        /// </summary>
        public void SetShowUseTerrain(bool use)
        {
            MenuItem MenuItemTerrainMap = null;
            foreach (var item in Items)
            {
                if (item is MenuItem)
                {
                    if (((MenuItem)item).Name == "TerrainMap")
                    {
                        MenuItemTerrainMap = (MenuItem)item;
                        break;
                    }
                }
            }
            if (MenuItemTerrainMap != null)
            {
                foreach (var item1 in MenuItemTerrainMap.Items)
                {
                    if(item1 is MenuItem)
                    {
                        MenuItem menuItemUseTerrain = item1 as MenuItem;
                        if (menuItemUseTerrain.Name == "UseTerrain")
                        {
                            if (use)
                            {
                                menuItemUseTerrain.Header = "显示地形";
                            }
                            else
                            {
                                menuItemUseTerrain.Header = "隐藏地形";
                            }
                            return;
                        }
                    }
                }
            }
        }
    }
}
