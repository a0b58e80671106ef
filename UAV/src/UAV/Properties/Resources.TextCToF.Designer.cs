namespace UAV.Properties {
    /// <summary>
    ///   A strongly-typed resource class, for looking up localized strings, etc.
    /// </summary>
    public partial class Resources {
        
        public static string TextClickToCloseMessageBox {
            get {
                return ResourceManager.GetString("TextClickToCloseMessageBox", resourceCulture);
            }
        }
        
        public static string TextClickToConnect {
            get {
                return ResourceManager.GetString("TextClickToConnect", resourceCulture);
            }
        }
        
        public static string TextClockwise {
            get {
                return ResourceManager.GetString("TextClockwise", resourceCulture);
            }
        }
        
        public static string TextClose {
            get {
                return ResourceManager.GetString("TextClose", resourceCulture);
            }
        }
        
        public static string TextCloseCamera {
            get {
                return ResourceManager.GetString("TextCloseCamera", resourceCulture);
            }
        }
        
        public static string TextClosedRoute {
            get {
                return ResourceManager.GetString("TextClosedRoute", resourceCulture);
            }
        }
        
        public static string TextCloseLogError {
            get {
                return ResourceManager.GetString("TextCloseLogError", resourceCulture);
            }
        }
        
        public static string TextCloseRouteFill {
            get {
                return ResourceManager.GetString("TextCloseRouteFill", resourceCulture);
            }
        }
        
        public static string TextCmdReject {
            get {
                return ResourceManager.GetString("TextCmdReject", resourceCulture);
            }
        }
        
        public static string TextCMOSHeight {
            get {
                return ResourceManager.GetString("TextCMOSHeight", resourceCulture);
            }
        }
        
        public static string TextCMOSWidth {
            get {
                return ResourceManager.GetString("TextCMOSWidth", resourceCulture);
            }
        }
        
        public static string TextCmpCalibedRepower {
            get {
                return ResourceManager.GetString("TextCmpCalibedRepower", resourceCulture);
            }
        }
        
        public static string TextCmpCalibing {
            get {
                return ResourceManager.GetString("TextCmpCalibing", resourceCulture);
            }
        }
        
        public static string TextCmpMagFieldErr {
            get {
                return ResourceManager.GetString("TextCmpMagFieldErr", resourceCulture);
            }
        }
        
        public static string TextCmpNotCalib {
            get {
                return ResourceManager.GetString("TextCmpNotCalib", resourceCulture);
            }
        }
        
        public static string TextCmpValErr {
            get {
                return ResourceManager.GetString("TextCmpValErr", resourceCulture);
            }
        }
        
        public static string TextComDiscon {
            get {
                return ResourceManager.GetString("TextComDiscon", resourceCulture);
            }
        }
        
        public static string TextComma {
            get {
                return ResourceManager.GetString("TextComma", resourceCulture);
            }
        }
        
        public static string TextCompass1 {
            get {
                return ResourceManager.GetString("TextCompass1", resourceCulture);
            }
        }
        
        public static string TextCompass1Fusion {
            get {
                return ResourceManager.GetString("TextCompass1Fusion", resourceCulture);
            }
        }
        
        public static string TextCompass2 {
            get {
                return ResourceManager.GetString("TextCompass2", resourceCulture);
            }
        }
        
        public static string TextCompass2Fusion {
            get {
                return ResourceManager.GetString("TextCompass2Fusion", resourceCulture);
            }
        }
        
        public static string TextCompass2Orient {
            get {
                return ResourceManager.GetString("TextCompass2Orient", resourceCulture);
            }
        }
        
        public static string TextCompassCalFormat {
            get {
                return ResourceManager.GetString("TextCompassCalFormat", resourceCulture);
            }
        }
        
        public static string TextCompassCalibrationCompleteTip {
            get {
                return ResourceManager.GetString("TextCompassCalibrationCompleteTip", resourceCulture);
            }
        }
        
        public static string TextCompassCalibrationLevelTip {
            get {
                return ResourceManager.GetString("TextCompassCalibrationLevelTip", resourceCulture);
            }
        }
        
        public static string TextCompassCalibrationNoseDownTip {
            get {
                return ResourceManager.GetString("TextCompassCalibrationNoseDownTip", resourceCulture);
            }
        }
        
        public static string TextCompassCalibrationSampleFormat {
            get {
                return ResourceManager.GetString("TextCompassCalibrationSampleFormat", resourceCulture);
            }
        }
        
        public static string TextCompassInstallBack {
            get {
                return ResourceManager.GetString("TextCompassInstallBack", resourceCulture);
            }
        }
        
        public static string TextCompassInstallForward {
            get {
                return ResourceManager.GetString("TextCompassInstallForward", resourceCulture);
            }
        }
        
        public static string TextCompassInstallUnknow {
            get {
                return ResourceManager.GetString("TextCompassInstallUnknow", resourceCulture);
            }
        }
        
        public static string TextCompassInterference {
            get {
                return ResourceManager.GetString("TextCompassInterference", resourceCulture);
            }
        }
        
        public static string TextCompassOrient {
            get {
                return ResourceManager.GetString("TextCompassOrient", resourceCulture);
            }
        }
        
        public static string TextCompassSelfCal {
            get {
                return ResourceManager.GetString("TextCompassSelfCal", resourceCulture);
            }
        }
        
        public static string TextCompassSettingTip {
            get {
                return ResourceManager.GetString("TextCompassSettingTip", resourceCulture);
            }
        }
        
        public static string TextCompassUseless {
            get {
                return ResourceManager.GetString("TextCompassUseless", resourceCulture);
            }
        }
        
        public static string TextCompErrMsg {
            get {
                return ResourceManager.GetString("TextCompErrMsg", resourceCulture);
            }
        }
        
        public static string TextComplete {
            get {
                return ResourceManager.GetString("TextComplete", resourceCulture);
            }
        }
        
        public static string TextConfDataRecorder {
            get {
                return ResourceManager.GetString("TextConfDataRecorder", resourceCulture);
            }
        }
        
        public static string TextConfigurationFile {
            get {
                return ResourceManager.GetString("TextConfigurationFile", resourceCulture);
            }
        }
        
        public static string TextConfigurationfileNotCompatible {
            get {
                return ResourceManager.GetString("TextConfigurationfileNotCompatible", resourceCulture);
            }
        }
        
        public static string TextConfigure {
            get {
                return ResourceManager.GetString("TextConfigure", resourceCulture);
            }
        }
        
        public static string TextConfirm {
            get {
                return ResourceManager.GetString("TextConfirm", resourceCulture);
            }
        }
        
        public static string TextConfirmParachute {
            get {
                return ResourceManager.GetString("TextConfirmParachute", resourceCulture);
            }
        }
        
        public static string TextConfirmVTOLLand {
            get {
                return ResourceManager.GetString("TextConfirmVTOLLand", resourceCulture);
            }
        }
        
        public static string TextConfRecorderFail {
            get {
                return ResourceManager.GetString("TextConfRecorderFail", resourceCulture);
            }
        }
        
        public static string TextConnBrk {
            get {
                return ResourceManager.GetString("TextConnBrk", resourceCulture);
            }
        }
        
        public static string TextConnect {
            get {
                return ResourceManager.GetString("TextConnect", resourceCulture);
            }
        }
        
        public static string TextConnectAgain {
            get {
                return ResourceManager.GetString("TextConnectAgain", resourceCulture);
            }
        }
        
        public static string TextConnectDoneNext {
            get {
                return ResourceManager.GetString("TextConnectDoneNext", resourceCulture);
            }
        }
        
        public static string TextConnectDrone {
            get {
                return ResourceManager.GetString("TextConnectDrone", resourceCulture);
            }
        }
        
        public static string TextConnected {
            get {
                return ResourceManager.GetString("TextConnected", resourceCulture);
            }
        }
        
        public static string TextConnectFail {
            get {
                return ResourceManager.GetString("TextConnectFail", resourceCulture);
            }
        }
        
        public static string TextConnecting {
            get {
                return ResourceManager.GetString("TextConnecting", resourceCulture);
            }
        }
        
        public static string TextConnectingRtk {
            get {
                return ResourceManager.GetString("TextConnectingRtk", resourceCulture);
            }
        }
        
        public static string TextConnectProphet {
            get {
                return ResourceManager.GetString("TextConnectProphet", resourceCulture);
            }
        }
        
        public static string TextConnectRTK {
            get {
                return ResourceManager.GetString("TextConnectRTK", resourceCulture);
            }
        }
        
        public static string TextConnectSimulator {
            get {
                return ResourceManager.GetString("TextConnectSimulator", resourceCulture);
            }
        }
        
        public static string TextConnetRtkErr {
            get {
                return ResourceManager.GetString("TextConnetRtkErr", resourceCulture);
            }
        }
        
        public static string TextConvBaseBnxFail {
            get {
                return ResourceManager.GetString("TextConvBaseBnxFail", resourceCulture);
            }
        }
        
        public static string TextConverting {
            get {
                return ResourceManager.GetString("TextConverting", resourceCulture);
            }
        }
        
        public static string TextConvRovBnxFail {
            get {
                return ResourceManager.GetString("TextConvRovBnxFail", resourceCulture);
            }
        }
        
        public static string TextConvVerFail {
            get {
                return ResourceManager.GetString("TextConvVerFail", resourceCulture);
            }
        }
        
        public static string TextCoordinateTransformation {
            get {
                return ResourceManager.GetString("TextCoordinateTransformation", resourceCulture);
            }
        }
        
        public static string TextCounterclockwise {
            get {
                return ResourceManager.GetString("TextCounterclockwise", resourceCulture);
            }
        }
        
        public static string TextCreateBlockAreaFromKml {
            get {
                return ResourceManager.GetString("TextCreateBlockAreaFromKml", resourceCulture);
            }
        }
        
        public static string TextCreatePosFailed {
            get {
                return ResourceManager.GetString("TextCreatePosFailed", resourceCulture);
            }
        }
        
        public static string TextCreateStripAreaFromKml {
            get {
                return ResourceManager.GetString("TextCreateStripAreaFromKml", resourceCulture);
            }
        }
        
        public static string TextCreateSurveyArea {
            get {
                return ResourceManager.GetString("TextCreateSurveyArea", resourceCulture);
            }
        }
        
        public static string TextCruiseThrottle {
            get {
                return ResourceManager.GetString("TextCruiseThrottle", resourceCulture);
            }
        }
        
        public static string TextCurrentBatteryVoltage {
            get {
                return ResourceManager.GetString("TextCurrentBatteryVoltage", resourceCulture);
            }
        }
        
        public static string TextCurrentDistance {
            get {
                return ResourceManager.GetString("TextCurrentDistance", resourceCulture);
            }
        }
        
        public static string TextCurrentFlightVoyage {
            get {
                return ResourceManager.GetString("TextCurrentFlightVoyage", resourceCulture);
            }
        }
        
        public static string TextCurrentHeading {
            get {
                return ResourceManager.GetString("TextCurrentHeading", resourceCulture);
            }
        }
        
        public static string TextCurrentQuadBattVoltage {
            get {
                return ResourceManager.GetString("TextCurrentQuadBattVoltage", resourceCulture);
            }
        }
        
        public static string TextCurrStat {
            get {
                return ResourceManager.GetString("TextCurrStat", resourceCulture);
            }
        }
        
        public static string TextCustomMessageBoxConfirm {
            get {
                return ResourceManager.GetString("TextCustomMessageBoxConfirm", resourceCulture);
            }
        }
        
        public static string TextCustomPhotoDist {
            get {
                return ResourceManager.GetString("TextCustomPhotoDist", resourceCulture);
            }
        }
        
        public static string TextCycleIndex {
            get {
                return ResourceManager.GetString("TextCycleIndex", resourceCulture);
            }
        }
        
        public static string TextD2DMS {
            get {
                return ResourceManager.GetString("TextD2DMS", resourceCulture);
            }
        }
        
        public static string TextDataRate {
            get {
                return ResourceManager.GetString("TextDataRate", resourceCulture);
            }
        }
        
        public static string TextDate {
            get {
                return ResourceManager.GetString("TextDate", resourceCulture);
            }
        }
        
        public static string TextDefaultSurveyAreaName {
            get {
                return ResourceManager.GetString("TextDefaultSurveyAreaName", resourceCulture);
            }
        }
        
        public static string TextDegree {
            get {
                return ResourceManager.GetString("TextDegree", resourceCulture);
            }
        }
        
        public static string TextDegreeNum {
            get {
                return ResourceManager.GetString("TextDegreeNum", resourceCulture);
            }
        }
        
        public static string TextDelete {
            get {
                return ResourceManager.GetString("TextDelete", resourceCulture);
            }
        }
        
        public static string TextDeleteAllWaypoints {
            get {
                return ResourceManager.GetString("TextDeleteAllWaypoints", resourceCulture);
            }
        }
        
        public static string TextDeleteWaypoint {
            get {
                return ResourceManager.GetString("TextDeleteWaypoint", resourceCulture);
            }
        }
        
        public static string TextDelSurveyArea {
            get {
                return ResourceManager.GetString("TextDelSurveyArea", resourceCulture);
            }
        }
        
        public static string TextDemServer {
            get {
                return ResourceManager.GetString("TextDemServer", resourceCulture);
            }
        }
        
        public static string TextDesireAltExceedParachute {
            get {
                return ResourceManager.GetString("TextDesireAltExceedParachute", resourceCulture);
            }
        }
        
        public static string TextDeviceState {
            get {
                return ResourceManager.GetString("TextDeviceState", resourceCulture);
            }
        }
        
        public static string TextDiameter {
            get {
                return ResourceManager.GetString("TextDiameter", resourceCulture);
            }
        }
        
        public static string TextDifficultTerrain {
            get {
                return ResourceManager.GetString("TextDifficultTerrain", resourceCulture);
            }
        }
        
        public static string TextDirectCirclePoint {
            get {
                return ResourceManager.GetString("TextDirectCirclePoint", resourceCulture);
            }
        }
        
        public static string TextDirectCirclePointAttribute {
            get {
                return ResourceManager.GetString("TextDirectCirclePointAttribute", resourceCulture);
            }
        }
        
        public static string TextDirecteryToStoreInstallPackage {
            get {
                return ResourceManager.GetString("TextDirecteryToStoreInstallPackage", resourceCulture);
            }
        }
        
        public static string TextDirection {
            get {
                return ResourceManager.GetString("TextDirection", resourceCulture);
            }
        }
        
        public static string TextDisarmed {
            get {
                return ResourceManager.GetString("TextDisarmed", resourceCulture);
            }
        }
        
        public static string TextDisarmReadyArm {
            get {
                return ResourceManager.GetString("TextDisarmReadyArm", resourceCulture);
            }
        }
        
        public static string TextDisconnected {
            get {
                return ResourceManager.GetString("TextDisconnected", resourceCulture);
            }
        }
        
        public static string TextDisconnectEmulator {
            get {
                return ResourceManager.GetString("TextDisconnectEmulator", resourceCulture);
            }
        }
        
        public static string TextDisConnectProphet {
            get {
                return ResourceManager.GetString("TextDisConnectProphet", resourceCulture);
            }
        }
        
        public static string TextDisconnectRTK {
            get {
                return ResourceManager.GetString("TextDisconnectRTK", resourceCulture);
            }
        }
        
        public static string TextDisconnectSimulator {
            get {
                return ResourceManager.GetString("TextDisconnectSimulator", resourceCulture);
            }
        }
        
        public static string TextDisplayCoordinateConversionButtons {
            get {
                return ResourceManager.GetString("TextDisplayCoordinateConversionButtons", resourceCulture);
            }
        }
        
        public static string TextDisplayDottedCircle {
            get {
                return ResourceManager.GetString("TextDisplayDottedCircle", resourceCulture);
            }
        }
        
        public static string TextDisplayRelativeCoordinateEditorButton {
            get {
                return ResourceManager.GetString("TextDisplayRelativeCoordinateEditorButton", resourceCulture);
            }
        }
        
        public static string TextDisplaysAdvancedLandingProperties {
            get {
                return ResourceManager.GetString("TextDisplaysAdvancedLandingProperties", resourceCulture);
            }
        }
        
        public static string TextDisplaysComputeToolButton {
            get {
                return ResourceManager.GetString("TextDisplaysComputeToolButton", resourceCulture);
            }
        }
        
        public static string TextDisplaySettings {
            get {
                return ResourceManager.GetString("TextDisplaySettings", resourceCulture);
            }
        }
        
        public static string TextDisplaysICEToolButton {
            get {
                return ResourceManager.GetString("TextDisplaysICEToolButton", resourceCulture);
            }
        }
        
        public static string TextDisplaysPodToolButton {
            get {
                return ResourceManager.GetString("TextDisplaysPodToolButton", resourceCulture);
            }
        }
        
        public static string TextDisplaysVoicePromtsToolButton {
            get {
                return ResourceManager.GetString("TextDisplaysVoicePromtsToolButton", resourceCulture);
            }
        }
        
        public static string TextDisplayWaypointNo {
            get {
                return ResourceManager.GetString("TextDisplayWaypointNo", resourceCulture);
            }
        }
        
        public static string TextDisrmedStatus {
            get {
                return ResourceManager.GetString("TextDisrmedStatus", resourceCulture);
            }
        }
        
        public static string TextDistance {
            get {
                return ResourceManager.GetString("TextDistance", resourceCulture);
            }
        }
        
        public static string TextDistanceBetweenLine {
            get {
                return ResourceManager.GetString("TextDistanceBetweenLine", resourceCulture);
            }
        }
        
        public static string TextDistanceBetweenPhotos {
            get {
                return ResourceManager.GetString("TextDistanceBetweenPhotos", resourceCulture);
            }
        }
        
        public static string TextDistanceThreshold {
            get {
                return ResourceManager.GetString("TextDistanceThreshold", resourceCulture);
            }
        }
        
        public static string TextDistToHome {
            get {
                return ResourceManager.GetString("TextDistToHome", resourceCulture);
            }
        }
        
        public static string TextDms {
            get {
                return ResourceManager.GetString("TextDms", resourceCulture);
            }
        }
        
        public static string TextDMS2D {
            get {
                return ResourceManager.GetString("TextDMS2D", resourceCulture);
            }
        }
        
        public static string TextDoubleClickTip {
            get {
                return ResourceManager.GetString("TextDoubleClickTip", resourceCulture);
            }
        }
        
        public static string TextDown {
            get {
                return ResourceManager.GetString("TextDown", resourceCulture);
            }
        }
        
        public static string TextDownload {
            get {
                return ResourceManager.GetString("TextDownload", resourceCulture);
            }
        }
        
        public static string TextDownloadFromProphet {
            get {
                return ResourceManager.GetString("TextDownloadFromProphet", resourceCulture);
            }
        }
        
        public static string TextDownloading {
            get {
                return ResourceManager.GetString("TextDownloading", resourceCulture);
            }
        }
        
        public static string TextDroneCondition {
            get {
                return ResourceManager.GetString("TextDroneCondition", resourceCulture);
            }
        }
        
        public static string TextDroneDisarm {
            get {
                return ResourceManager.GetString("TextDroneDisarm", resourceCulture);
            }
        }
        
        public static string TextDualAntennaCourse {
            get {
                return ResourceManager.GetString("TextDualAntennaCourse", resourceCulture);
            }
        }
        
        public static string TextDualHeading {
            get {
                return ResourceManager.GetString("TextDualHeading", resourceCulture);
            }
        }
        
        public static string TextDualHeadingCheckWarning {
            get {
                return ResourceManager.GetString("TextDualHeadingCheckWarning", resourceCulture);
            }
        }
        
        public static string TextDualHeadingCompassReCalibraingWarning {
            get {
                return ResourceManager.GetString("TextDualHeadingCompassReCalibraingWarning", resourceCulture);
            }
        }
        
        public static string TextDualHeadingError {
            get {
                return ResourceManager.GetString("TextDualHeadingError", resourceCulture);
            }
        }
        
        public static string TextDualHeadingFusion {
            get {
                return ResourceManager.GetString("TextDualHeadingFusion", resourceCulture);
            }
        }
        
        public static string TextDualOriginalHeading {
            get {
                return ResourceManager.GetString("TextDualOriginalHeading", resourceCulture);
            }
        }
        
        public static string TextDuringTransit {
            get {
                return ResourceManager.GetString("TextDuringTransit", resourceCulture);
            }
        }
        
        public static string TextEdges {
            get {
                return ResourceManager.GetString("TextEdges", resourceCulture);
            }
        }
        
        public static string TextEkfCompassErrFmt {
            get {
                return ResourceManager.GetString("TextEkfCompassErrFmt", resourceCulture);
            }
        }
        
        public static string TextEkfCompassErrFmtSmall {
            get {
                return ResourceManager.GetString("TextEkfCompassErrFmtSmall", resourceCulture);
            }
        }
        
        public static string TextEkfPosHorizErr {
            get {
                return ResourceManager.GetString("TextEkfPosHorizErr", resourceCulture);
            }
        }
        
        public static string TextEkfPosVertErr {
            get {
                return ResourceManager.GetString("TextEkfPosVertErr", resourceCulture);
            }
        }
        
        public static string TextEkfTerrainAltErr {
            get {
                return ResourceManager.GetString("TextEkfTerrainAltErr", resourceCulture);
            }
        }
        
        public static string TextEkfVelErr {
            get {
                return ResourceManager.GetString("TextEkfVelErr", resourceCulture);
            }
        }
        
        public static string TextElectricalSpeedController {
            get {
                return ResourceManager.GetString("TextElectricalSpeedController", resourceCulture);
            }
        }
        
        public static string TextEleDatErr {
            get {
                return ResourceManager.GetString("TextEleDatErr", resourceCulture);
            }
        }
        
        public static string TextElevationGroundElevation {
            get {
                return ResourceManager.GetString("TextElevationGroundElevation", resourceCulture);
            }
        }
        
        public static string TextElevationProfile {
            get {
                return ResourceManager.GetString("TextElevationProfile", resourceCulture);
            }
        }
        
        public static string TextElevationProfileHeight {
            get {
                return ResourceManager.GetString("TextElevationProfileHeight", resourceCulture);
            }
        }
        
        public static string TextElevationProfileWPsWarning {
            get {
                return ResourceManager.GetString("TextElevationProfileWPsWarning", resourceCulture);
            }
        }
        
        public static string TextElevationSkywayDistance {
            get {
                return ResourceManager.GetString("TextElevationSkywayDistance", resourceCulture);
            }
        }
        
        public static string TextElevationWaypointHeight {
            get {
                return ResourceManager.GetString("TextElevationWaypointHeight", resourceCulture);
            }
        }
        
        public static string TextElevator {
            get {
                return ResourceManager.GetString("TextElevator", resourceCulture);
            }
        }
        
        public static string TextEmergencyParachute {
            get {
                return ResourceManager.GetString("TextEmergencyParachute", resourceCulture);
            }
        }
        
        public static string TextEnable {
            get {
                return ResourceManager.GetString("TextEnable", resourceCulture);
            }
        }
        
        public static string TextEnableSpeech {
            get {
                return ResourceManager.GetString("TextEnableSpeech", resourceCulture);
            }
        }
        
        public static string TextEngineRPMDetection {
            get {
                return ResourceManager.GetString("TextEngineRPMDetection", resourceCulture);
            }
        }
        
        public static string TextEngineStartAltitude {
            get {
                return ResourceManager.GetString("TextEngineStartAltitude", resourceCulture);
            }
        }
        
        public static string TextEngineStartingThrottle {
            get {
                return ResourceManager.GetString("TextEngineStartingThrottle", resourceCulture);
            }
        }
        
        public static string TextEnLease {
            get {
                return ResourceManager.GetString("TextEnLease", resourceCulture);
            }
        }
        
        public static string TextEnSwitchMode {
            get {
                return ResourceManager.GetString("TextEnSwitchMode", resourceCulture);
            }
        }
        
        public static string TextEnterCorrectData {
            get {
                return ResourceManager.GetString("TextEnterCorrectData", resourceCulture);
            }
        }
        
        public static string TextEnterCorrectLoc {
            get {
                return ResourceManager.GetString("TextEnterCorrectLoc", resourceCulture);
            }
        }
        
        public static string TextEnterFmuId {
            get {
                return ResourceManager.GetString("TextEnterFmuId", resourceCulture);
            }
        }
        
        public static string TextEnterLoc {
            get {
                return ResourceManager.GetString("TextEnterLoc", resourceCulture);
            }
        }
        
        public static string TextEnterPlaceName {
            get {
                return ResourceManager.GetString("TextEnterPlaceName", resourceCulture);
            }
        }
        
        public static string TextErasing {
            get {
                return ResourceManager.GetString("TextErasing", resourceCulture);
            }
        }
        
        public static string TextErrCheck {
            get {
                return ResourceManager.GetString("TextErrCheck", resourceCulture);
            }
        }
        
        public static string TextError {
            get {
                return ResourceManager.GetString("TextError", resourceCulture);
            }
        }
        
        public static string TextESCCalibrating {
            get {
                return ResourceManager.GetString("TextESCCalibrating", resourceCulture);
            }
        }
        
        public static string TextESCCalibration {
            get {
                return ResourceManager.GetString("TextESCCalibration", resourceCulture);
            }
        }
        
        public static string TextESCCalibrationCheckWarning {
            get {
                return ResourceManager.GetString("TextESCCalibrationCheckWarning", resourceCulture);
            }
        }
        
        public static string TextESCCalibrationTip {
            get {
                return ResourceManager.GetString("TextESCCalibrationTip", resourceCulture);
            }
        }
        
        public static string TextExecmdFailed {
            get {
                return ResourceManager.GetString("TextExecmdFailed", resourceCulture);
            }
        }
        
        public static string TextExecmdSucc {
            get {
                return ResourceManager.GetString("TextExecmdSucc", resourceCulture);
            }
        }
        
        public static string TextExecute {
            get {
                return ResourceManager.GetString("TextExecute", resourceCulture);
            }
        }
        
        public static string TextExit {
            get {
                return ResourceManager.GetString("TextExit", resourceCulture);
            }
        }
        
        public static string TextExitFollow {
            get {
                return ResourceManager.GetString("TextExitFollow", resourceCulture);
            }
        }
        
        public static string TextExport {
            get {
                return ResourceManager.GetString("TextExport", resourceCulture);
            }
        }
        
        public static string TextExportBin {
            get {
                return ResourceManager.GetString("TextExportBin", resourceCulture);
            }
        }
        
        public static string TextExportDirCreaFail {
            get {
                return ResourceManager.GetString("TextExportDirCreaFail", resourceCulture);
            }
        }
        
        public static string TextExportFmuFlightLog {
            get {
                return ResourceManager.GetString("TextExportFmuFlightLog", resourceCulture);
            }
        }
        
        public static string TextExportFormat {
            get {
                return ResourceManager.GetString("TextExportFormat", resourceCulture);
            }
        }
        
        public static string TextExportGCSFlightLog {
            get {
                return ResourceManager.GetString("TextExportGCSFlightLog", resourceCulture);
            }
        }
        
        public static string TextExportKml {
            get {
                return ResourceManager.GetString("TextExportKml", resourceCulture);
            }
        }
        
        public static string TextExportLog {
            get {
                return ResourceManager.GetString("TextExportLog", resourceCulture);
            }
        }
        
        public static string TextExportPos {
            get {
                return ResourceManager.GetString("TextExportPos", resourceCulture);
            }
        }
        
        public static string TextExportPos2 {
            get {
                return ResourceManager.GetString("TextExportPos2", resourceCulture);
            }
        }
        
        public static string TextExportPosFail {
            get {
                return ResourceManager.GetString("TextExportPosFail", resourceCulture);
            }
        }
        
        public static string TextExportSuccess {
            get {
                return ResourceManager.GetString("TextExportSuccess", resourceCulture);
            }
        }
        
        public static string TextExportTo {
            get {
                return ResourceManager.GetString("TextExportTo", resourceCulture);
            }
        }
        
        public static string TextExtendedStripWidth {
            get {
                return ResourceManager.GetString("TextExtendedStripWidth", resourceCulture);
            }
        }
        
        public static string TextExtendStripNumTips {
            get {
                return ResourceManager.GetString("TextExtendStripNumTips", resourceCulture);
            }
        }
        
        public static string TextFailedOpenFlightLog {
            get {
                return ResourceManager.GetString("TextFailedOpenFlightLog", resourceCulture);
            }
        }
        
        public static string TextFailedSetPrimaryAndSecondaryStations {
            get {
                return ResourceManager.GetString("TextFailedSetPrimaryAndSecondaryStations", resourceCulture);
            }
        }
        
        public static string TextFeet {
            get {
                return ResourceManager.GetString("TextFeet", resourceCulture);
            }
        }
        
        public static string TextFenceCheckWarning {
            get {
                return ResourceManager.GetString("TextFenceCheckWarning", resourceCulture);
            }
        }
        
        public static string TextFileDirectery {
            get {
                return ResourceManager.GetString("TextFileDirectery", resourceCulture);
            }
        }
        
        public static string TextFileName {
            get {
                return ResourceManager.GetString("TextFileName", resourceCulture);
            }
        }
        
        public static string TextFileNotExist {
            get {
                return ResourceManager.GetString("TextFileNotExist", resourceCulture);
            }
        }
        
        public static string TextFill {
            get {
                return ResourceManager.GetString("TextFill", resourceCulture);
            }
        }
        
        public static string TextFilterFrequency {
            get {
                return ResourceManager.GetString("TextFilterFrequency", resourceCulture);
            }
        }
        
        public static string TextFirmFmtErr {
            get {
                return ResourceManager.GetString("TextFirmFmtErr", resourceCulture);
            }
        }
        
        public static string TextFirmIncompa {
            get {
                return ResourceManager.GetString("TextFirmIncompa", resourceCulture);
            }
        }
        
        public static string TextFirmMatFmt {
            get {
                return ResourceManager.GetString("TextFirmMatFmt", resourceCulture);
            }
        }
        
        public static string TextFirmUpdate {
            get {
                return ResourceManager.GetString("TextFirmUpdate", resourceCulture);
            }
        }
        
        public static string TextFirmVer {
            get {
                return ResourceManager.GetString("TextFirmVer", resourceCulture);
            }
        }
        
        public static string TextFirmVerFail {
            get {
                return ResourceManager.GetString("TextFirmVerFail", resourceCulture);
            }
        }
        
        public static string TextFirmwareVersion {
            get {
                return ResourceManager.GetString("TextFirmwareVersion", resourceCulture);
            }
        }
        
        public static string TextFixed {
            get {
                return ResourceManager.GetString("TextFixed", resourceCulture);
            }
        }
        
        public static string TextFixedWingAttitudeExceed {
            get {
                return ResourceManager.GetString("TextFixedWingAttitudeExceed", resourceCulture);
            }
        }
        
        public static string TextFixedwingBattery {
            get {
                return ResourceManager.GetString("TextFixedwingBattery", resourceCulture);
            }
        }
        
        public static string TextFixedWingThrottle {
            get {
                return ResourceManager.GetString("TextFixedWingThrottle", resourceCulture);
            }
        }
        
        public static string TextFlight {
            get {
                return ResourceManager.GetString("TextFlight", resourceCulture);
            }
        }
        
        public static string TextFlightMileage {
            get {
                return ResourceManager.GetString("TextFlightMileage", resourceCulture);
            }
        }
        
        public static string TextFlightNubmer {
            get {
                return ResourceManager.GetString("TextFlightNubmer", resourceCulture);
            }
        }
        
        public static string TextFlightParams {
            get {
                return ResourceManager.GetString("TextFlightParams", resourceCulture);
            }
        }
        
        public static string TextFlightState {
            get {
                return ResourceManager.GetString("TextFlightState", resourceCulture);
            }
        }
        
        public static string TextFlightStateAndInstrument {
            get {
                return ResourceManager.GetString("TextFlightStateAndInstrument", resourceCulture);
            }
        }
        
        public static string TextFlightTime {
            get {
                return ResourceManager.GetString("TextFlightTime", resourceCulture);
            }
        }
        
        public static string TextFlyingTranwp {
            get {
                return ResourceManager.GetString("TextFlyingTranwp", resourceCulture);
            }
        }
        
        public static string TextFlyType {
            get {
                return ResourceManager.GetString("TextFlyType", resourceCulture);
            }
        }
        
        public static string TextFmuId {
            get {
                return ResourceManager.GetString("TextFmuId", resourceCulture);
            }
        }
        
        public static string TextFmuIdError {
            get {
                return ResourceManager.GetString("TextFmuIdError", resourceCulture);
            }
        }
        
        public static string TextFmuIdFormatErr {
            get {
                return ResourceManager.GetString("TextFmuIdFormatErr", resourceCulture);
            }
        }
        
        public static string TextFmuPosNoData {
            get {
                return ResourceManager.GetString("TextFmuPosNoData", resourceCulture);
            }
        }
        
        public static string TextFMURebootTip {
            get {
                return ResourceManager.GetString("TextFMURebootTip", resourceCulture);
            }
        }
        
        public static string TextFocus {
            get {
                return ResourceManager.GetString("TextFocus", resourceCulture);
            }
        }
        
        public static string TextFollowingTarget {
            get {
                return ResourceManager.GetString("TextFollowingTarget", resourceCulture);
            }
        }
        
        public static string TextForeArmed {
            get {
                return ResourceManager.GetString("TextForeArmed", resourceCulture);
            }
        }
    }
}
