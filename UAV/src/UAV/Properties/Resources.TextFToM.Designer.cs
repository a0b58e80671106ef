namespace UAV.Properties {
    public partial class Resources {
        
        public static string TextForeArmedTip {
            get {
                return ResourceManager.GetString("TextForeArmedTip", resourceCulture);
            }
        }
        
        public static string TextForeArming {
            get {
                return ResourceManager.GetString("TextForeArming", resourceCulture);
            }
        }
        
        public static string TextForwardExtend {
            get {
                return ResourceManager.GetString("TextForwardExtend", resourceCulture);
            }
        }
        
        public static string TextFrimFail {
            get {
                return ResourceManager.GetString("TextFrimFail", resourceCulture);
            }
        }
        
        public static string TextFuelEngine {
            get {
                return ResourceManager.GetString("TextFuelEngine", resourceCulture);
            }
        }
        
        public static string TextFuelEngineControl {
            get {
                return ResourceManager.GetString("TextFuelEngineControl", resourceCulture);
            }
        }
        
        public static string TextGcsErrorLog {
            get {
                return ResourceManager.GetString("TextGcsErrorLog", resourceCulture);
            }
        }
        
        public static string TextGcsFileFail {
            get {
                return ResourceManager.GetString("TextGcsFileFail", resourceCulture);
            }
        }
        
        public static string TextGcsFlightLog {
            get {
                return ResourceManager.GetString("TextGcsFlightLog", resourceCulture);
            }
        }
        
        public static string TextGCSFlightLogSucceed {
            get {
                return ResourceManager.GetString("TextGCSFlightLogSucceed", resourceCulture);
            }
        }
        
        public static string TextGCSUpdateEnable {
            get {
                return ResourceManager.GetString("TextGCSUpdateEnable", resourceCulture);
            }
        }
        
        public static string TextGenerateWaypoints {
            get {
                return ResourceManager.GetString("TextGenerateWaypoints", resourceCulture);
            }
        }
        
        public static string TextGenPoints {
            get {
                return ResourceManager.GetString("TextGenPoints", resourceCulture);
            }
        }
        
        public static string TextGenPosErrLogFail {
            get {
                return ResourceManager.GetString("TextGenPosErrLogFail", resourceCulture);
            }
        }
        
        public static string TextGeofence {
            get {
                return ResourceManager.GetString("TextGeofence", resourceCulture);
            }
        }
        
        public static string TextGetAutopilotStatusFailReconnect {
            get {
                return ResourceManager.GetString("TextGetAutopilotStatusFailReconnect", resourceCulture);
            }
        }
        
        public static string TextGetBaseCurPosFail {
            get {
                return ResourceManager.GetString("TextGetBaseCurPosFail", resourceCulture);
            }
        }
        
        public static string TextGetBasePosErr {
            get {
                return ResourceManager.GetString("TextGetBasePosErr", resourceCulture);
            }
        }
        
        public static string TextGetBasePosFail {
            get {
                return ResourceManager.GetString("TextGetBasePosFail", resourceCulture);
            }
        }
        
        public static string TextGetBasePosSucc {
            get {
                return ResourceManager.GetString("TextGetBasePosSucc", resourceCulture);
            }
        }
        
        public static string TextGetEleDatErr {
            get {
                return ResourceManager.GetString("TextGetEleDatErr", resourceCulture);
            }
        }
        
        public static string TextGetElevatioDataComplete {
            get {
                return ResourceManager.GetString("TextGetElevatioDataComplete", resourceCulture);
            }
        }
        
        public static string TextGetFailCheckConnect {
            get {
                return ResourceManager.GetString("TextGetFailCheckConnect", resourceCulture);
            }
        }
        
        public static string TextGetFirmInfo {
            get {
                return ResourceManager.GetString("TextGetFirmInfo", resourceCulture);
            }
        }
        
        public static string TextGetFirmVerFail {
            get {
                return ResourceManager.GetString("TextGetFirmVerFail", resourceCulture);
            }
        }
        
        public static string TextGetFmuIdFail {
            get {
                return ResourceManager.GetString("TextGetFmuIdFail", resourceCulture);
            }
        }
        
        public static string TextGetFmuIdFailReconnect {
            get {
                return ResourceManager.GetString("TextGetFmuIdFailReconnect", resourceCulture);
            }
        }
        
        public static string TextGetGCSVerErr {
            get {
                return ResourceManager.GetString("TextGetGCSVerErr", resourceCulture);
            }
        }
        
        public static string TextGetInfoFail {
            get {
                return ResourceManager.GetString("TextGetInfoFail", resourceCulture);
            }
        }
        
        public static string TextGetLandPointAltFailed {
            get {
                return ResourceManager.GetString("TextGetLandPointAltFailed", resourceCulture);
            }
        }
        
        public static string TextGetLandSpeedError {
            get {
                return ResourceManager.GetString("TextGetLandSpeedError", resourceCulture);
            }
        }
        
        public static string TextGetObsTimeFail {
            get {
                return ResourceManager.GetString("TextGetObsTimeFail", resourceCulture);
            }
        }
        
        public static string TextGetOldBatteryParamsFail {
            get {
                return ResourceManager.GetString("TextGetOldBatteryParamsFail", resourceCulture);
            }
        }
        
        public static string TextGetParachuteeHeightError {
            get {
                return ResourceManager.GetString("TextGetParachuteeHeightError", resourceCulture);
            }
        }
        
        public static string TextGetParamFail {
            get {
                return ResourceManager.GetString("TextGetParamFail", resourceCulture);
            }
        }
        
        public static string TextGetPosFail {
            get {
                return ResourceManager.GetString("TextGetPosFail", resourceCulture);
            }
        }
        
        public static string TextGetRentMsgFail {
            get {
                return ResourceManager.GetString("TextGetRentMsgFail", resourceCulture);
            }
        }
        
        public static string TextGettingElevationData {
            get {
                return ResourceManager.GetString("TextGettingElevationData", resourceCulture);
            }
        }
        
        public static string TextGettingFileList {
            get {
                return ResourceManager.GetString("TextGettingFileList", resourceCulture);
            }
        }
        
        public static string TextGettingImgTime {
            get {
                return ResourceManager.GetString("TextGettingImgTime", resourceCulture);
            }
        }
        
        public static string TextGettingParameters {
            get {
                return ResourceManager.GetString("TextGettingParameters", resourceCulture);
            }
        }
        
        public static string TextGettingParamsFmt {
            get {
                return ResourceManager.GetString("TextGettingParamsFmt", resourceCulture);
            }
        }
        
        public static string TextGettingWaypointCount {
            get {
                return ResourceManager.GetString("TextGettingWaypointCount", resourceCulture);
            }
        }
        
        public static string TextGetWaypointFromAutopilot {
            get {
                return ResourceManager.GetString("TextGetWaypointFromAutopilot", resourceCulture);
            }
        }
        
        public static string TextGoTo {
            get {
                return ResourceManager.GetString("TextGoTo", resourceCulture);
            }
        }
        
        public static string TextGoToStart {
            get {
                return ResourceManager.GetString("TextGoToStart", resourceCulture);
            }
        }
        
        public static string TextGoToThisWaypoint {
            get {
                return ResourceManager.GetString("TextGoToThisWaypoint", resourceCulture);
            }
        }
        
        public static string TextGotoWaypointError {
            get {
                return ResourceManager.GetString("TextGotoWaypointError", resourceCulture);
            }
        }
        
        public static string TextGPSConfigTip {
            get {
                return ResourceManager.GetString("TextGPSConfigTip", resourceCulture);
            }
        }
        
        public static string TextGpsErr {
            get {
                return ResourceManager.GetString("TextGpsErr", resourceCulture);
            }
        }
        
        public static string TextGPSErrorMsg {
            get {
                return ResourceManager.GetString("TextGPSErrorMsg", resourceCulture);
            }
        }
        
        public static string TextGpsForbidden {
            get {
                return ResourceManager.GetString("TextGpsForbidden", resourceCulture);
            }
        }
        
        public static string TextGpsMix {
            get {
                return ResourceManager.GetString("TextGpsMix", resourceCulture);
            }
        }
        
        public static string TextGPSNoFixErrMsg {
            get {
                return ResourceManager.GetString("TextGPSNoFixErrMsg", resourceCulture);
            }
        }
        
        public static string TextGpsPrimary {
            get {
                return ResourceManager.GetString("TextGpsPrimary", resourceCulture);
            }
        }
        
        public static string TextGpsSwitch {
            get {
                return ResourceManager.GetString("TextGpsSwitch", resourceCulture);
            }
        }
        
        public static string TextGPSUnlockWarning {
            get {
                return ResourceManager.GetString("TextGPSUnlockWarning", resourceCulture);
            }
        }
        
        public static string TextGpsUseBest {
            get {
                return ResourceManager.GetString("TextGpsUseBest", resourceCulture);
            }
        }
        
        public static string TextGroundAttack {
            get {
                return ResourceManager.GetString("TextGroundAttack", resourceCulture);
            }
        }
        
        public static string TextGroundAttackMissionInProgress {
            get {
                return ResourceManager.GetString("TextGroundAttackMissionInProgress", resourceCulture);
            }
        }
        
        public static string TextGroundSpeed {
            get {
                return ResourceManager.GetString("TextGroundSpeed", resourceCulture);
            }
        }
        
        public static string TextGyroCalibErrMsg {
            get {
                return ResourceManager.GetString("TextGyroCalibErrMsg", resourceCulture);
            }
        }
        
        public static string TextGyroErrMsg {
            get {
                return ResourceManager.GetString("TextGyroErrMsg", resourceCulture);
            }
        }
        
        public static string TextHandTakeoff {
            get {
                return ResourceManager.GetString("TextHandTakeoff", resourceCulture);
            }
        }
        
        public static string TextHeaderLine {
            get {
                return ResourceManager.GetString("TextHeaderLine", resourceCulture);
            }
        }
        
        public static string TextHeadingCheck {
            get {
                return ResourceManager.GetString("TextHeadingCheck", resourceCulture);
            }
        }
        
        public static string TextHeadingCheckContent {
            get {
                return ResourceManager.GetString("TextHeadingCheckContent", resourceCulture);
            }
        }
        
        public static string TextHeadingColon {
            get {
                return ResourceManager.GetString("TextHeadingColon", resourceCulture);
            }
        }
        
        public static string TextHeadingDeviation1 {
            get {
                return ResourceManager.GetString("TextHeadingDeviation1", resourceCulture);
            }
        }
        
        public static string TextHeadingDeviation2 {
            get {
                return ResourceManager.GetString("TextHeadingDeviation2", resourceCulture);
            }
        }
        
        public static string TextHeight {
            get {
                return ResourceManager.GetString("TextHeight", resourceCulture);
            }
        }
        
        public static string TextHeightAttri {
            get {
                return ResourceManager.GetString("TextHeightAttri", resourceCulture);
            }
        }
        
        public static string TextHeightErr {
            get {
                return ResourceManager.GetString("TextHeightErr", resourceCulture);
            }
        }
        
        public static string TextHeightLostControlErrMsg {
            get {
                return ResourceManager.GetString("TextHeightLostControlErrMsg", resourceCulture);
            }
        }
        
        public static string TextHeightType {
            get {
                return ResourceManager.GetString("TextHeightType", resourceCulture);
            }
        }
        
        public static string TextHelp {
            get {
                return ResourceManager.GetString("TextHelp", resourceCulture);
            }
        }
        
        public static string TextHGT {
            get {
                return ResourceManager.GetString("TextHGT", resourceCulture);
            }
        }
        
        public static string TextHideDottedCircle {
            get {
                return ResourceManager.GetString("TextHideDottedCircle", resourceCulture);
            }
        }
        
        public static string TextHideWaypointNo {
            get {
                return ResourceManager.GetString("TextHideWaypointNo", resourceCulture);
            }
        }
        
        public static string TextHighSpdMode {
            get {
                return ResourceManager.GetString("TextHighSpdMode", resourceCulture);
            }
        }
        
        public static string TextHomeSetTip {
            get {
                return ResourceManager.GetString("TextHomeSetTip", resourceCulture);
            }
        }
        
        public static string TextHorizontalPlacementNotreasonable {
            get {
                return ResourceManager.GetString("TextHorizontalPlacementNotreasonable", resourceCulture);
            }
        }
        
        public static string TextHotShoechannel {
            get {
                return ResourceManager.GetString("TextHotShoechannel", resourceCulture);
            }
        }
        
        public static string TextHotShoeErr {
            get {
                return ResourceManager.GetString("TextHotShoeErr", resourceCulture);
            }
        }
        
        public static string TextHotShoeTriggerLevel {
            get {
                return ResourceManager.GetString("TextHotShoeTriggerLevel", resourceCulture);
            }
        }
        
        public static string TextHotshot {
            get {
                return ResourceManager.GetString("TextHotshot", resourceCulture);
            }
        }
        
        public static string TextHypotenuses {
            get {
                return ResourceManager.GetString("TextHypotenuses", resourceCulture);
            }
        }
        
        public static string TextIdleThrottle {
            get {
                return ResourceManager.GetString("TextIdleThrottle", resourceCulture);
            }
        }
        
        public static string TextIgnition {
            get {
                return ResourceManager.GetString("TextIgnition", resourceCulture);
            }
        }
        
        public static string TextIgnitionChannelDescription {
            get {
                return ResourceManager.GetString("TextIgnitionChannelDescription", resourceCulture);
            }
        }
        
        public static string TextIgnitionOffPWM {
            get {
                return ResourceManager.GetString("TextIgnitionOffPWM", resourceCulture);
            }
        }
        
        public static string TextIgnitionOnPWM {
            get {
                return ResourceManager.GetString("TextIgnitionOnPWM", resourceCulture);
            }
        }
        
        public static string TextIgnitionSetting {
            get {
                return ResourceManager.GetString("TextIgnitionSetting", resourceCulture);
            }
        }
        
        public static string TextIgnitionStartAltitude {
            get {
                return ResourceManager.GetString("TextIgnitionStartAltitude", resourceCulture);
            }
        }
        
        public static string TextImage {
            get {
                return ResourceManager.GetString("TextImage", resourceCulture);
            }
        }
        
        public static string TextImgHeight {
            get {
                return ResourceManager.GetString("TextImgHeight", resourceCulture);
            }
        }
        
        public static string TextImgNum {
            get {
                return ResourceManager.GetString("TextImgNum", resourceCulture);
            }
        }
        
        public static string TextImgWidth {
            get {
                return ResourceManager.GetString("TextImgWidth", resourceCulture);
            }
        }
        
        public static string TextImmediateParachute {
            get {
                return ResourceManager.GetString("TextImmediateParachute", resourceCulture);
            }
        }
        
        public static string TextImportBaseFiles {
            get {
                return ResourceManager.GetString("TextImportBaseFiles", resourceCulture);
            }
        }
        
        public static string TextImportKml {
            get {
                return ResourceManager.GetString("TextImportKml", resourceCulture);
            }
        }
        
        public static string TextImportRoverFiles {
            get {
                return ResourceManager.GetString("TextImportRoverFiles", resourceCulture);
            }
        }
        
        public static string TextIMUErrMsg {
            get {
                return ResourceManager.GetString("TextIMUErrMsg", resourceCulture);
            }
        }
        
        public static string TextInches {
            get {
                return ResourceManager.GetString("TextInches", resourceCulture);
            }
        }
        
        public static string TextIncompMission {
            get {
                return ResourceManager.GetString("TextIncompMission", resourceCulture);
            }
        }
        
        public static string TextIncompMission2 {
            get {
                return ResourceManager.GetString("TextIncompMission2", resourceCulture);
            }
        }
        
        public static string TextInconsistentWaypoints {
            get {
                return ResourceManager.GetString("TextInconsistentWaypoints", resourceCulture);
            }
        }
        
        public static string TextIncrease {
            get {
                return ResourceManager.GetString("TextIncrease", resourceCulture);
            }
        }
        
        public static string TextIncrementalAdjustment {
            get {
                return ResourceManager.GetString("TextIncrementalAdjustment", resourceCulture);
            }
        }
        
        public static string TextInitGPRSFail {
            get {
                return ResourceManager.GetString("TextInitGPRSFail", resourceCulture);
            }
        }
        
        public static string TextInitializing {
            get {
                return ResourceManager.GetString("TextInitializing", resourceCulture);
            }
        }
        
        public static string TextInLanding {
            get {
                return ResourceManager.GetString("TextInLanding", resourceCulture);
            }
        }
        
        public static string TextInputSurveyAreaName {
            get {
                return ResourceManager.GetString("TextInputSurveyAreaName", resourceCulture);
            }
        }
        
        public static string TextInsErr {
            get {
                return ResourceManager.GetString("TextInsErr", resourceCulture);
            }
        }
        
        public static string TextInsertWayPoint {
            get {
                return ResourceManager.GetString("TextInsertWayPoint", resourceCulture);
            }
        }
        
        public static string TextInsertWayPointBeforeThis {
            get {
                return ResourceManager.GetString("TextInsertWayPointBeforeThis", resourceCulture);
            }
        }
        
        public static string TextInspection {
            get {
                return ResourceManager.GetString("TextInspection", resourceCulture);
            }
        }
        
        public static string TextInspectionInfo {
            get {
                return ResourceManager.GetString("TextInspectionInfo", resourceCulture);
            }
        }
        
        public static string TextInstall {
            get {
                return ResourceManager.GetString("TextInstall", resourceCulture);
            }
        }
        
        public static string TextInstallDirection {
            get {
                return ResourceManager.GetString("TextInstallDirection", resourceCulture);
            }
        }
        
        public static string TextIntegralofcourseerror {
            get {
                return ResourceManager.GetString("TextIntegralofcourseerror", resourceCulture);
            }
        }
        
        public static string TextInternalCompass {
            get {
                return ResourceManager.GetString("TextInternalCompass", resourceCulture);
            }
        }
        
        public static string TextInternalCompassFusion {
            get {
                return ResourceManager.GetString("TextInternalCompassFusion", resourceCulture);
            }
        }
        
        public static string TextInTranwp {
            get {
                return ResourceManager.GetString("TextInTranwp", resourceCulture);
            }
        }
        
        public static string TextInvalidMission {
            get {
                return ResourceManager.GetString("TextInvalidMission", resourceCulture);
            }
        }
        
        public static string TextInvalidZone {
            get {
                return ResourceManager.GetString("TextInvalidZone", resourceCulture);
            }
        }
        
        public static string TextInvalidZoneKml {
            get {
                return ResourceManager.GetString("TextInvalidZoneKml", resourceCulture);
            }
        }
        
        public static string TextInWaypoint {
            get {
                return ResourceManager.GetString("TextInWaypoint", resourceCulture);
            }
        }
        
        public static string TextJoysticksConfigTip {
            get {
                return ResourceManager.GetString("TextJoysticksConfigTip", resourceCulture);
            }
        }
        
        public static string TextJoysticksDetectFail {
            get {
                return ResourceManager.GetString("TextJoysticksDetectFail", resourceCulture);
            }
        }
        
        public static string TextJumpWaypoint {
            get {
                return ResourceManager.GetString("TextJumpWaypoint", resourceCulture);
            }
        }
        
        public static string TextKeepHighest {
            get {
                return ResourceManager.GetString("TextKeepHighest", resourceCulture);
            }
        }
        
        public static string TextKilometers {
            get {
                return ResourceManager.GetString("TextKilometers", resourceCulture);
            }
        }
        
        public static string TextLAileron {
            get {
                return ResourceManager.GetString("TextLAileron", resourceCulture);
            }
        }
        
        public static string TextLand {
            get {
                return ResourceManager.GetString("TextLand", resourceCulture);
            }
        }
        
        public static string TextLandApproachSpeed {
            get {
                return ResourceManager.GetString("TextLandApproachSpeed", resourceCulture);
            }
        }
        
        public static string TextLandComplete {
            get {
                return ResourceManager.GetString("TextLandComplete", resourceCulture);
            }
        }
        
        public static string TextLandingContinue {
            get {
                return ResourceManager.GetString("TextLandingContinue", resourceCulture);
            }
        }
        
        public static string TextLandingCtrl {
            get {
                return ResourceManager.GetString("TextLandingCtrl", resourceCulture);
            }
        }
        
        public static string TextLandingParams {
            get {
                return ResourceManager.GetString("TextLandingParams", resourceCulture);
            }
        }
        
        public static string TextLandingPause {
            get {
                return ResourceManager.GetString("TextLandingPause", resourceCulture);
            }
        }
        
        public static string TextLandingWarning {
            get {
                return ResourceManager.GetString("TextLandingWarning", resourceCulture);
            }
        }
        
        public static string TextLandLoiterPoint {
            get {
                return ResourceManager.GetString("TextLandLoiterPoint", resourceCulture);
            }
        }
        
        public static string TextLandPoint {
            get {
                return ResourceManager.GetString("TextLandPoint", resourceCulture);
            }
        }
        
        public static string TextLandPointNoAltKml {
            get {
                return ResourceManager.GetString("TextLandPointNoAltKml", resourceCulture);
            }
        }
        
        public static string TextLandSetting {
            get {
                return ResourceManager.GetString("TextLandSetting", resourceCulture);
            }
        }
        
        public static string TextLandway {
            get {
                return ResourceManager.GetString("TextLandway", resourceCulture);
            }
        }
        
        public static string TextLat {
            get {
                return ResourceManager.GetString("TextLat", resourceCulture);
            }
        }
        
        public static string TextLatErr {
            get {
                return ResourceManager.GetString("TextLatErr", resourceCulture);
            }
        }
        
        public static string TextLatitude {
            get {
                return ResourceManager.GetString("TextLatitude", resourceCulture);
            }
        }
        
        public static string TextLayer {
            get {
                return ResourceManager.GetString("TextLayer", resourceCulture);
            }
        }
        
        public static string TextLeaseSetting {
            get {
                return ResourceManager.GetString("TextLeaseSetting", resourceCulture);
            }
        }
        
        public static string TextLedErrMsg {
            get {
                return ResourceManager.GetString("TextLedErrMsg", resourceCulture);
            }
        }
        
        public static string TextLeft {
            get {
                return ResourceManager.GetString("TextLeft", resourceCulture);
            }
        }
        
        public static string TextLeftAileron {
            get {
                return ResourceManager.GetString("TextLeftAileron", resourceCulture);
            }
        }
        
        public static string TextLeftDist {
            get {
                return ResourceManager.GetString("TextLeftDist", resourceCulture);
            }
        }
        
        public static string TextLengthColon {
            get {
                return ResourceManager.GetString("TextLengthColon", resourceCulture);
            }
        }
        
        public static string TextLevelCalibrationError {
            get {
                return ResourceManager.GetString("TextLevelCalibrationError", resourceCulture);
            }
        }
        
        public static string TextLevelCalibrationFail {
            get {
                return ResourceManager.GetString("TextLevelCalibrationFail", resourceCulture);
            }
        }
        
        public static string TextLimb {
            get {
                return ResourceManager.GetString("TextLimb", resourceCulture);
            }
        }
        
        public static string TextLineCloseCircleOpen {
            get {
                return ResourceManager.GetString("TextLineCloseCircleOpen", resourceCulture);
            }
        }
        
        public static string TextLineDistWarn {
            get {
                return ResourceManager.GetString("TextLineDistWarn", resourceCulture);
            }
        }
        
        public static string TextLineLand {
            get {
                return ResourceManager.GetString("TextLineLand", resourceCulture);
            }
        }
        
        public static string TextLineLanding {
            get {
                return ResourceManager.GetString("TextLineLanding", resourceCulture);
            }
        }
        
        public static string TextLineNum {
            get {
                return ResourceManager.GetString("TextLineNum", resourceCulture);
            }
        }
        
        public static string TextLineOpenCircleClose {
            get {
                return ResourceManager.GetString("TextLineOpenCircleClose", resourceCulture);
            }
        }
        
        public static string TextLINK {
            get {
                return ResourceManager.GetString("TextLINK", resourceCulture);
            }
        }
        
        public static string TextLinkLost {
            get {
                return ResourceManager.GetString("TextLinkLost", resourceCulture);
            }
        }
        
        public static string TextLinkLostCheckFail {
            get {
                return ResourceManager.GetString("TextLinkLostCheckFail", resourceCulture);
            }
        }
        
        public static string TextLng {
            get {
                return ResourceManager.GetString("TextLng", resourceCulture);
            }
        }
        
        public static string TextLngErr {
            get {
                return ResourceManager.GetString("TextLngErr", resourceCulture);
            }
        }
        
        public static string TextLoadConfigurationFile {
            get {
                return ResourceManager.GetString("TextLoadConfigurationFile", resourceCulture);
            }
        }
        
        public static string TextLoadFile {
            get {
                return ResourceManager.GetString("TextLoadFile", resourceCulture);
            }
        }
        
        public static string TextLoadingElevationData {
            get {
                return ResourceManager.GetString("TextLoadingElevationData", resourceCulture);
            }
        }
        
        public static string TextLoadingMission {
            get {
                return ResourceManager.GetString("TextLoadingMission", resourceCulture);
            }
        }
        
        public static string TextLoadMission {
            get {
                return ResourceManager.GetString("TextLoadMission", resourceCulture);
            }
        }
        
        public static string TextLoadPoints {
            get {
                return ResourceManager.GetString("TextLoadPoints", resourceCulture);
            }
        }
        
        public static string TextLocDrone {
            get {
                return ResourceManager.GetString("TextLocDrone", resourceCulture);
            }
        }
        
        public static string TextLockTab {
            get {
                return ResourceManager.GetString("TextLockTab", resourceCulture);
            }
        }
        
        public static string TextLocLand {
            get {
                return ResourceManager.GetString("TextLocLand", resourceCulture);
            }
        }
        
        public static string TextLogAnalysis {
            get {
                return ResourceManager.GetString("TextLogAnalysis", resourceCulture);
            }
        }
        
        public static string TextLoggingErr {
            get {
                return ResourceManager.GetString("TextLoggingErr", resourceCulture);
            }
        }
        
        public static string TextLogPlayBack {
            get {
                return ResourceManager.GetString("TextLogPlayBack", resourceCulture);
            }
        }
        
        public static string TextLogplayDisconnectTip {
            get {
                return ResourceManager.GetString("TextLogplayDisconnectTip", resourceCulture);
            }
        }
        
        public static string TextLogrouteError {
            get {
                return ResourceManager.GetString("TextLogrouteError", resourceCulture);
            }
        }
        
        public static string TextLoiter {
            get {
                return ResourceManager.GetString("TextLoiter", resourceCulture);
            }
        }
        
        public static string TextLoiterAtCurrentPoint {
            get {
                return ResourceManager.GetString("TextLoiterAtCurrentPoint", resourceCulture);
            }
        }
        
        public static string TextLoitering {
            get {
                return ResourceManager.GetString("TextLoitering", resourceCulture);
            }
        }
        
        public static string TextLoiterOnStart {
            get {
                return ResourceManager.GetString("TextLoiterOnStart", resourceCulture);
            }
        }
        
        public static string TextLongitude {
            get {
                return ResourceManager.GetString("TextLongitude", resourceCulture);
            }
        }
        
        public static string TextLowBatt {
            get {
                return ResourceManager.GetString("TextLowBatt", resourceCulture);
            }
        }
        
        public static string TextLowPowerFormula {
            get {
                return ResourceManager.GetString("TextLowPowerFormula", resourceCulture);
            }
        }
        
        public static string TextLowPowerReturn {
            get {
                return ResourceManager.GetString("TextLowPowerReturn", resourceCulture);
            }
        }
        
        public static string TextLowPowerReturnTip1 {
            get {
                return ResourceManager.GetString("TextLowPowerReturnTip1", resourceCulture);
            }
        }
        
        public static string TextLowPowerReturnTip2 {
            get {
                return ResourceManager.GetString("TextLowPowerReturnTip2", resourceCulture);
            }
        }
        
        public static string TextLowVoltageAutoReturn {
            get {
                return ResourceManager.GetString("TextLowVoltageAutoReturn", resourceCulture);
            }
        }
        
        public static string TextLunchPWM {
            get {
                return ResourceManager.GetString("TextLunchPWM", resourceCulture);
            }
        }
        
        public static string TextMagAround {
            get {
                return ResourceManager.GetString("TextMagAround", resourceCulture);
            }
        }
        
        public static string TextMAGInterferenceWarning {
            get {
                return ResourceManager.GetString("TextMAGInterferenceWarning", resourceCulture);
            }
        }
        
        public static string TextMainServer {
            get {
                return ResourceManager.GetString("TextMainServer", resourceCulture);
            }
        }
        
        public static string TextMaintainWarningFmt {
            get {
                return ResourceManager.GetString("TextMaintainWarningFmt", resourceCulture);
            }
        }
        
        public static string TextManualPort {
            get {
                return ResourceManager.GetString("TextManualPort", resourceCulture);
            }
        }
        
        public static string TextMap {
            get {
                return ResourceManager.GetString("TextMap", resourceCulture);
            }
        }
        
        public static string TextMapCancel {
            get {
                return ResourceManager.GetString("TextMapCancel", resourceCulture);
            }
        }
        
        public static string TextMapComplete {
            get {
                return ResourceManager.GetString("TextMapComplete", resourceCulture);
            }
        }
        
        public static string TextMapLevel {
            get {
                return ResourceManager.GetString("TextMapLevel", resourceCulture);
            }
        }
        
        public static string TextMapOffetState {
            get {
                return ResourceManager.GetString("TextMapOffetState", resourceCulture);
            }
        }
        
        public static string TextMapOffset {
            get {
                return ResourceManager.GetString("TextMapOffset", resourceCulture);
            }
        }
        
        public static string TextMapTypeFail {
            get {
                return ResourceManager.GetString("TextMapTypeFail", resourceCulture);
            }
        }
        
        public static string TextMapZoomIn {
            get {
                return ResourceManager.GetString("TextMapZoomIn", resourceCulture);
            }
        }
        
        public static string TextMapZoomOut {
            get {
                return ResourceManager.GetString("TextMapZoomOut", resourceCulture);
            }
        }
        
        public static string TextMatchVersionErr {
            get {
                return ResourceManager.GetString("TextMatchVersionErr", resourceCulture);
            }
        }
        
        public static string TextMaxHeightToGround {
            get {
                return ResourceManager.GetString("TextMaxHeightToGround", resourceCulture);
            }
        }
        
        public static string TextMaximumPWM {
            get {
                return ResourceManager.GetString("TextMaximumPWM", resourceCulture);
            }
        }
        
        public static string TextMaximumThrottle {
            get {
                return ResourceManager.GetString("TextMaximumThrottle", resourceCulture);
            }
        }
        
        public static string TextMaximumThrottlePercent {
            get {
                return ResourceManager.GetString("TextMaximumThrottlePercent", resourceCulture);
            }
        }
        
        public static string TextMaxResolution {
            get {
                return ResourceManager.GetString("TextMaxResolution", resourceCulture);
            }
        }
        
        public static string TextMeasDist {
            get {
                return ResourceManager.GetString("TextMeasDist", resourceCulture);
            }
        }
        
        public static string TextMeasDist2 {
            get {
                return ResourceManager.GetString("TextMeasDist2", resourceCulture);
            }
        }
        
        public static string TextMeasureDistance {
            get {
                return ResourceManager.GetString("TextMeasureDistance", resourceCulture);
            }
        }
        
        public static string TextMeters {
            get {
                return ResourceManager.GetString("TextMeters", resourceCulture);
            }
        }
        
        public static string TextMinAngular {
            get {
                return ResourceManager.GetString("TextMinAngular", resourceCulture);
            }
        }
        
        public static string TextMinHeightToGround {
            get {
                return ResourceManager.GetString("TextMinHeightToGround", resourceCulture);
            }
        }
        
        public static string TextMinimumGroundspeed {
            get {
                return ResourceManager.GetString("TextMinimumGroundspeed", resourceCulture);
            }
        }
        
        public static string TextMinimumPWM {
            get {
                return ResourceManager.GetString("TextMinimumPWM", resourceCulture);
            }
        }
        
        public static string TextMinimumThrottle {
            get {
                return ResourceManager.GetString("TextMinimumThrottle", resourceCulture);
            }
        }
        
        public static string TextMinResolution {
            get {
                return ResourceManager.GetString("TextMinResolution", resourceCulture);
            }
        }
        
        public static string TextMinute {
            get {
                return ResourceManager.GetString("TextMinute", resourceCulture);
            }
        }
        
        public static string TextMinute2 {
            get {
                return ResourceManager.GetString("TextMinute2", resourceCulture);
            }
        }
        
        public static string TextMinWpRadius {
            get {
                return ResourceManager.GetString("TextMinWpRadius", resourceCulture);
            }
        }
        
        public static string TextMissionInfoPreview {
            get {
                return ResourceManager.GetString("TextMissionInfoPreview", resourceCulture);
            }
        }
        
        public static string TextMissionPreview {
            get {
                return ResourceManager.GetString("TextMissionPreview", resourceCulture);
            }
        }
        
        public static string TextMissionPreview1 {
            get {
                return ResourceManager.GetString("TextMissionPreview1", resourceCulture);
            }
        }
        
        public static string TextMissionPreview2 {
            get {
                return ResourceManager.GetString("TextMissionPreview2", resourceCulture);
            }
        }
    }
}
