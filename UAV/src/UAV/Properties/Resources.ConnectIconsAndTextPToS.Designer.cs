namespace UAV.Properties {
    public partial class Resources {
        
        public static global::System.Drawing.Bitmap icon_connect_bg {
            get {
                object obj = ResourceManager.GetObject("icon_connect_bg", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }
        
        public static global::System.Drawing.Bitmap icon_connect_close {
            get {
                object obj = ResourceManager.GetObject("icon_connect_close", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }
        
        public static global::System.Drawing.Bitmap icon_connect_close_hover {
            get {
                object obj = ResourceManager.GetObject("icon_connect_close_hover", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }
        
        public static global::System.Drawing.Bitmap icon_connect_com {
            get {
                object obj = ResourceManager.GetObject("icon_connect_com", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }
        
        public static global::System.Drawing.Bitmap icon_connect_com_hover {
            get {
                object obj = ResourceManager.GetObject("icon_connect_com_hover", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }
        
        public static global::System.Drawing.Bitmap icon_connect_tcp {
            get {
                object obj = ResourceManager.GetObject("icon_connect_tcp", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }
        
        public static global::System.Drawing.Bitmap icon_connect_tcp_hover {
            get {
                object obj = ResourceManager.GetObject("icon_connect_tcp_hover", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }
        
        public static global::System.Drawing.Bitmap icon_connect_udp {
            get {
                object obj = ResourceManager.GetObject("icon_connect_udp", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }
        
        public static global::System.Drawing.Bitmap icon_connect_udp_hover {
            get {
                object obj = ResourceManager.GetObject("icon_connect_udp_hover", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }
        
        public static string Text3Dfix {
            get {
                return ResourceManager.GetString("Text3Dfix", resourceCulture);
            }
        }
        
        public static string TextAbortLanding {
            get {
                return ResourceManager.GetString("TextAbortLanding", resourceCulture);
            }
        }
        
        public static string TextAirspeed {
            get {
                return ResourceManager.GetString("TextAirspeed", resourceCulture);
            }
        }
        
        public static string TextAltCheck {
            get {
                return ResourceManager.GetString("TextAltCheck", resourceCulture);
            }
        }
        
        public static string TextAltitude {
            get {
                return ResourceManager.GetString("TextAltitude", resourceCulture);
            }
        }
        
        public static string TextPPKProcessing {
            get {
                return ResourceManager.GetString("TextPPKProcessing", resourceCulture);
            }
        }
        
        public static string TextPreviousStep {
            get {
                return ResourceManager.GetString("TextPreviousStep", resourceCulture);
            }
        }
        
        public static string TextPrimaryAndSecondaryGCS {
            get {
                return ResourceManager.GetString("TextPrimaryAndSecondaryGCS", resourceCulture);
            }
        }
        
        public static string TextPrimaryGCS {
            get {
                return ResourceManager.GetString("TextPrimaryGCS", resourceCulture);
            }
        }
        
        public static string TextProductName {
            get {
                return ResourceManager.GetString("TextProductName", resourceCulture);
            }
        }
        
        public static string TextProphet2Check21 {
            get {
                return ResourceManager.GetString("TextProphet2Check21", resourceCulture);
            }
        }
        
        public static string TextProphet2Check23 {
            get {
                return ResourceManager.GetString("TextProphet2Check23", resourceCulture);
            }
        }
        
        public static string TextProphetNoRes {
            get {
                return ResourceManager.GetString("TextProphetNoRes", resourceCulture);
            }
        }
        
        public static string TextProphetSignalLost {
            get {
                return ResourceManager.GetString("TextProphetSignalLost", resourceCulture);
            }
        }
        
        public static string TextRC {
            get {
                return ResourceManager.GetString("TextRC", resourceCulture);
            }
        }
        
        public static string TextReadCancel {
            get {
                return ResourceManager.GetString("TextReadCancel", resourceCulture);
            }
        }
        
        public static string TextReadCorrDatFail {
            get {
                return ResourceManager.GetString("TextReadCorrDatFail", resourceCulture);
            }
        }
        
        public static string TextReadFailed {
            get {
                return ResourceManager.GetString("TextReadFailed", resourceCulture);
            }
        }
        
        public static string TextReadWaypointsFromLog {
            get {
                return ResourceManager.GetString("TextReadWaypointsFromLog", resourceCulture);
            }
        }
        
        public static string TextRealTimeDataAnalysis {
            get {
                return ResourceManager.GetString("TextRealTimeDataAnalysis", resourceCulture);
            }
        }
        
        public static string TextRecalibrateWarning {
            get {
                return ResourceManager.GetString("TextRecalibrateWarning", resourceCulture);
            }
        }
        
        public static string TextRecceivingWaypoints {
            get {
                return ResourceManager.GetString("TextRecceivingWaypoints", resourceCulture);
            }
        }
        
        public static string TextRemoteMode11 {
            get {
                return ResourceManager.GetString("TextRemoteMode11", resourceCulture);
            }
        }
        
        public static string TextRemoteMode12 {
            get {
                return ResourceManager.GetString("TextRemoteMode12", resourceCulture);
            }
        }
        
        public static string TextRemoteMode13 {
            get {
                return ResourceManager.GetString("TextRemoteMode13", resourceCulture);
            }
        }
        
        public static string TextRemovingPoints {
            get {
                return ResourceManager.GetString("TextRemovingPoints", resourceCulture);
            }
        }
        
        public static string TextResetMapOffset {
            get {
                return ResourceManager.GetString("TextResetMapOffset", resourceCulture);
            }
        }
        
        public static string TextRestartMission {
            get {
                return ResourceManager.GetString("TextRestartMission", resourceCulture);
            }
        }
        
        public static string TextResumeMission {
            get {
                return ResourceManager.GetString("TextResumeMission", resourceCulture);
            }
        }
        
        public static string TextResumingMission {
            get {
                return ResourceManager.GetString("TextResumingMission", resourceCulture);
            }
        }
        
        public static string TextReturnLand {
            get {
                return ResourceManager.GetString("TextReturnLand", resourceCulture);
            }
        }
        
        public static string TextRmWpOnPlaneFail {
            get {
                return ResourceManager.GetString("TextRmWpOnPlaneFail", resourceCulture);
            }
        }
        
        public static string TextRoll {
            get {
                return ResourceManager.GetString("TextRoll", resourceCulture);
            }
        }
        
        public static string TextRouteControlGain {
            get {
                return ResourceManager.GetString("TextRouteControlGain", resourceCulture);
            }
        }
        
        public static string TextRouteDeviationThreshold {
            get {
                return ResourceManager.GetString("TextRouteDeviationThreshold", resourceCulture);
            }
        }
        
        public static string TextRTKfix {
            get {
                return ResourceManager.GetString("TextRTKfix", resourceCulture);
            }
        }
        
        public static string TextRTKfloat {
            get {
                return ResourceManager.GetString("TextRTKfloat", resourceCulture);
            }
        }
        
        public static string TextSaveConfErr {
            get {
                return ResourceManager.GetString("TextSaveConfErr", resourceCulture);
            }
        }
        
        public static string TextSaveConfigurationFileFailed {
            get {
                return ResourceManager.GetString("TextSaveConfigurationFileFailed", resourceCulture);
            }
        }
        
        public static string TextSaveConfigurationFileFinished {
            get {
                return ResourceManager.GetString("TextSaveConfigurationFileFinished", resourceCulture);
            }
        }
        
        public static string TextSaveMap {
            get {
                return ResourceManager.GetString("TextSaveMap", resourceCulture);
            }
        }
        
        public static string TextSaveMission {
            get {
                return ResourceManager.GetString("TextSaveMission", resourceCulture);
            }
        }
        
        public static string TextSavingParams {
            get {
                return ResourceManager.GetString("TextSavingParams", resourceCulture);
            }
        }
        
        public static string TextSearchLocation {
            get {
                return ResourceManager.GetString("TextSearchLocation", resourceCulture);
            }
        }
        
        public static string TextSecondaryGCS {
            get {
                return ResourceManager.GetString("TextSecondaryGCS", resourceCulture);
            }
        }
        
        public static string TextSelect {
            get {
                return ResourceManager.GetString("TextSelect", resourceCulture);
            }
        }
        
        public static string TextSelectFileToDownload {
            get {
                return ResourceManager.GetString("TextSelectFileToDownload", resourceCulture);
            }
        }
        
        public static string TextSendCmdErr {
            get {
                return ResourceManager.GetString("TextSendCmdErr", resourceCulture);
            }
        }
        
        public static string TextSerLocJumpTip {
            get {
                return ResourceManager.GetString("TextSerLocJumpTip", resourceCulture);
            }
        }
        
        public static string TextSetDemServerFail {
            get {
                return ResourceManager.GetString("TextSetDemServerFail", resourceCulture);
            }
        }
        
        public static string TextSetFail {
            get {
                return ResourceManager.GetString("TextSetFail", resourceCulture);
            }
        }
        
        public static string TextSetFmuIdFail {
            get {
                return ResourceManager.GetString("TextSetFmuIdFail", resourceCulture);
            }
        }
    }
}
