namespace UAV.Properties {
    public partial class Resources {
        
        public static string TextSetFMUIdTip {
            get {
                return ResourceManager.GetString("TextSetFMUIdTip", resourceCulture);
            }
        }
        
        public static string TextSetLandApproachSpeedFail {
            get {
                return ResourceManager.GetString("TextSetLandApproachSpeedFail", resourceCulture);
            }
        }
        
        public static string TextSetLandPoint {
            get {
                return ResourceManager.GetString("TextSetLandPoint", resourceCulture);
            }
        }
        
        public static string TextSetLandPointFailed {
            get {
                return ResourceManager.GetString("TextSetLandPointFailed", resourceCulture);
            }
        }
        
        public static string TextSetLandSpeedError {
            get {
                return ResourceManager.GetString("TextSetLandSpeedError", resourceCulture);
            }
        }
        
        public static string TextSetLoiterLoc {
            get {
                return ResourceManager.GetString("TextSetLoiterLoc", resourceCulture);
            }
        }
        
        public static string TextSetMapOffset {
            get {
                return ResourceManager.GetString("TextSetMapOffset", resourceCulture);
            }
        }
        
        public static string TextSetMarkTimeFail {
            get {
                return ResourceManager.GetString("TextSetMarkTimeFail", resourceCulture);
            }
        }
        
        public static string TextSetParachuteDistanceFail {
            get {
                return ResourceManager.GetString("TextSetParachuteDistanceFail", resourceCulture);
            }
        }
        
        public static string TextSetParachuteeHeightError {
            get {
                return ResourceManager.GetString("TextSetParachuteeHeightError", resourceCulture);
            }
        }
        
        public static string TextSetParachuteHeightFail {
            get {
                return ResourceManager.GetString("TextSetParachuteHeightFail", resourceCulture);
            }
        }
        
        public static string TextSetReferenceElevation {
            get {
                return ResourceManager.GetString("TextSetReferenceElevation", resourceCulture);
            }
        }
        
        public static string TextSetSucc {
            get {
                return ResourceManager.GetString("TextSetSucc", resourceCulture);
            }
        }
        
        public static string TextSetTiandituKey {
            get {
                return ResourceManager.GetString("TextSetTiandituKey", resourceCulture);
            }
        }
        
        public static string TextSetting {
            get {
                return ResourceManager.GetString("TextSetting", resourceCulture);
            }
        }
        
        public static string TextSettingInstructions {
            get {
                return ResourceManager.GetString("TextSettingInstructions", resourceCulture);
            }
        }
        
        public static string TextSetToDronePos {
            get {
                return ResourceManager.GetString("TextSetToDronePos", resourceCulture);
            }
        }
        
        public static string TextShape {
            get {
                return ResourceManager.GetString("TextShape", resourceCulture);
            }
        }
        
        public static string TextShatter {
            get {
                return ResourceManager.GetString("TextShatter", resourceCulture);
            }
        }
        
        public static string TextShowAll {
            get {
                return ResourceManager.GetString("TextShowAll", resourceCulture);
            }
        }
        
        public static string TextShowAs {
            get {
                return ResourceManager.GetString("TextShowAs", resourceCulture);
            }
        }
        
        public static string TextShowInGE {
            get {
                return ResourceManager.GetString("TextShowInGE", resourceCulture);
            }
        }
        
        public static string TextShowUndoRedoBtn {
            get {
                return ResourceManager.GetString("TextShowUndoRedoBtn", resourceCulture);
            }
        }
        
        public static string TextShutterChannel {
            get {
                return ResourceManager.GetString("TextShutterChannel", resourceCulture);
            }
        }
        
        public static string TextShutterInternal {
            get {
                return ResourceManager.GetString("TextShutterInternal", resourceCulture);
            }
        }
        
        public static string TextSideExtend {
            get {
                return ResourceManager.GetString("TextSideExtend", resourceCulture);
            }
        }
        
        public static string TextSidelap {
            get {
                return ResourceManager.GetString("TextSidelap", resourceCulture);
            }
        }
        
        public static string TextSideLength {
            get {
                return ResourceManager.GetString("TextSideLength", resourceCulture);
            }
        }
        
        public static string TextSignlal {
            get {
                return ResourceManager.GetString("TextSignlal", resourceCulture);
            }
        }
        
        public static string TextSimPodType {
            get {
                return ResourceManager.GetString("TextSimPodType", resourceCulture);
            }
        }
        
        public static string TextSimulatorFuel {
            get {
                return ResourceManager.GetString("TextSimulatorFuel", resourceCulture);
            }
        }
        
        public static string TextSimulatorSetting {
            get {
                return ResourceManager.GetString("TextSimulatorSetting", resourceCulture);
            }
        }
        
        public static string TextSimulatorSpeed {
            get {
                return ResourceManager.GetString("TextSimulatorSpeed", resourceCulture);
            }
        }
        
        public static string TextSize {
            get {
                return ResourceManager.GetString("TextSize", resourceCulture);
            }
        }
        
        public static string TextSkip {
            get {
                return ResourceManager.GetString("TextSkip", resourceCulture);
            }
        }
        
        public static string TextSkipCheckList {
            get {
                return ResourceManager.GetString("TextSkipCheckList", resourceCulture);
            }
        }
        
        public static string TextSlowLanding {
            get {
                return ResourceManager.GetString("TextSlowLanding", resourceCulture);
            }
        }
        
        public static string TextSoftThrottle {
            get {
                return ResourceManager.GetString("TextSoftThrottle", resourceCulture);
            }
        }
        
        public static string TextSpace {
            get {
                return ResourceManager.GetString("TextSpace", resourceCulture);
            }
        }
        
        public static string TextSpacing {
            get {
                return ResourceManager.GetString("TextSpacing", resourceCulture);
            }
        }
        
        public static string TextSpeechSetting {
            get {
                return ResourceManager.GetString("TextSpeechSetting", resourceCulture);
            }
        }
        
        public static string TextSpeed {
            get {
                return ResourceManager.GetString("TextSpeed", resourceCulture);
            }
        }
        
        public static string TextSplitSurveyZone {
            get {
                return ResourceManager.GetString("TextSplitSurveyZone", resourceCulture);
            }
        }
        
        public static string TextSpotLand {
            get {
                return ResourceManager.GetString("TextSpotLand", resourceCulture);
            }
        }
        
        public static string TextStabilization {
            get {
                return ResourceManager.GetString("TextStabilization", resourceCulture);
            }
        }
        
        public static string TextStandardVer {
            get {
                return ResourceManager.GetString("TextStandardVer", resourceCulture);
            }
        }
        
        public static string TextStandbyServer {
            get {
                return ResourceManager.GetString("TextStandbyServer", resourceCulture);
            }
        }
        
        public static string TextStarter {
            get {
                return ResourceManager.GetString("TextStarter", resourceCulture);
            }
        }
        
        public static string TextStarterContinuteWorkingInternalTime {
            get {
                return ResourceManager.GetString("TextStarterContinuteWorkingInternalTime", resourceCulture);
            }
        }
        
        public static string TextStarterDelayTime {
            get {
                return ResourceManager.GetString("TextStarterDelayTime", resourceCulture);
            }
        }
        
        public static string TextStarterWorkingTime {
            get {
                return ResourceManager.GetString("TextStarterWorkingTime", resourceCulture);
            }
        }
        
        public static string TextStartfollowTarget {
            get {
                return ResourceManager.GetString("TextStartfollowTarget", resourceCulture);
            }
        }
        
        public static string TextStartMissin {
            get {
                return ResourceManager.GetString("TextStartMissin", resourceCulture);
            }
        }
        
        public static string TextStartPoint {
            get {
                return ResourceManager.GetString("TextStartPoint", resourceCulture);
            }
        }
        
        public static string TextStartUpload {
            get {
                return ResourceManager.GetString("TextStartUpload", resourceCulture);
            }
        }
        
        public static string TextStillArmed {
            get {
                return ResourceManager.GetString("TextStillArmed", resourceCulture);
            }
        }
        
        public static string TextStop {
            get {
                return ResourceManager.GetString("TextStop", resourceCulture);
            }
        }
        
        public static string TextStopPWM {
            get {
                return ResourceManager.GetString("TextStopPWM", resourceCulture);
            }
        }
        
        public static string TextStrategic {
            get {
                return ResourceManager.GetString("TextStrategic", resourceCulture);
            }
        }
        
        public static string TextStrategicClose {
            get {
                return ResourceManager.GetString("TextStrategicClose", resourceCulture);
            }
        }
        
        public static string TextStrategicDecagon {
            get {
                return ResourceManager.GetString("TextStrategicDecagon", resourceCulture);
            }
        }
        
        public static string TextStrategicDodecagon {
            get {
                return ResourceManager.GetString("TextStrategicDodecagon", resourceCulture);
            }
        }
        
        public static string TextStrategicEnneagon {
            get {
                return ResourceManager.GetString("TextStrategicEnneagon", resourceCulture);
            }
        }
        
        public static string TextStrategicFittingCircular {
            get {
                return ResourceManager.GetString("TextStrategicFittingCircular", resourceCulture);
            }
        }
        
        public static string TextStrategicHendecagon {
            get {
                return ResourceManager.GetString("TextStrategicHendecagon", resourceCulture);
            }
        }
        
        public static string TextStrategicHetagon {
            get {
                return ResourceManager.GetString("TextStrategicHetagon", resourceCulture);
            }
        }
        
        public static string TextStrategicHexagon {
            get {
                return ResourceManager.GetString("TextStrategicHexagon", resourceCulture);
            }
        }
        
        public static string TextStrategicIsoscelesRightTriangle {
            get {
                return ResourceManager.GetString("TextStrategicIsoscelesRightTriangle", resourceCulture);
            }
        }
        
        public static string TextStrategicOctagon {
            get {
                return ResourceManager.GetString("TextStrategicOctagon", resourceCulture);
            }
        }
        
        public static string TextStrategicOpen {
            get {
                return ResourceManager.GetString("TextStrategicOpen", resourceCulture);
            }
        }
        
        public static string TextStrategicPentagon {
            get {
                return ResourceManager.GetString("TextStrategicPentagon", resourceCulture);
            }
        }
        
        public static string TextStrategicScanRoute {
            get {
                return ResourceManager.GetString("TextStrategicScanRoute", resourceCulture);
            }
        }
        
        public static string TextStrategicSquare {
            get {
                return ResourceManager.GetString("TextStrategicSquare", resourceCulture);
            }
        }
        
        public static string TextStrategicTriangle {
            get {
                return ResourceManager.GetString("TextStrategicTriangle", resourceCulture);
            }
        }
        
        public static string TextStrategicWaypointType {
            get {
                return ResourceManager.GetString("TextStrategicWaypointType", resourceCulture);
            }
        }
        
        public static string TextStripAngleOptimize {
            get {
                return ResourceManager.GetString("TextStripAngleOptimize", resourceCulture);
            }
        }
        
        public static string TextStripDistOptimize {
            get {
                return ResourceManager.GetString("TextStripDistOptimize", resourceCulture);
            }
        }
        
        public static string TextStripExtendLen {
            get {
                return ResourceManager.GetString("TextStripExtendLen", resourceCulture);
            }
        }
        
        public static string TextStripRadius {
            get {
                return ResourceManager.GetString("TextStripRadius", resourceCulture);
            }
        }
        
        public static string TextStripSurveyArea {
            get {
                return ResourceManager.GetString("TextStripSurveyArea", resourceCulture);
            }
        }
        
        public static string TextSurveyAreaType {
            get {
                return ResourceManager.GetString("TextSurveyAreaType", resourceCulture);
            }
        }
        
        public static string TextSwitch {
            get {
                return ResourceManager.GetString("TextSwitch", resourceCulture);
            }
        }
        
        public static string TextSwitchPlaneForMission {
            get {
                return ResourceManager.GetString("TextSwitchPlaneForMission", resourceCulture);
            }
        }
        
        public static string TextSyncMission {
            get {
                return ResourceManager.GetString("TextSyncMission", resourceCulture);
            }
        }
        
        public static string TextSystemClockErr {
            get {
                return ResourceManager.GetString("TextSystemClockErr", resourceCulture);
            }
        }
        
        public static string TextSystemSettings {
            get {
                return ResourceManager.GetString("TextSystemSettings", resourceCulture);
            }
        }
        
        public static string TextTakeoffAndLand {
            get {
                return ResourceManager.GetString("TextTakeoffAndLand", resourceCulture);
            }
        }
        
        public static string TextTakeoffAngle {
            get {
                return ResourceManager.GetString("TextTakeoffAngle", resourceCulture);
            }
        }
        
        public static string TextTakeoffFailed {
            get {
                return ResourceManager.GetString("TextTakeoffFailed", resourceCulture);
            }
        }
        
        public static string TextTakeoffHeight {
            get {
                return ResourceManager.GetString("TextTakeoffHeight", resourceCulture);
            }
        }
        
        public static string TextTakeoffModeErr {
            get {
                return ResourceManager.GetString("TextTakeoffModeErr", resourceCulture);
            }
        }
        
        public static string TextTakeoffNotCompletedOperationInvalid {
            get {
                return ResourceManager.GetString("TextTakeoffNotCompletedOperationInvalid", resourceCulture);
            }
        }
        
        public static string TextTakeoffSetting {
            get {
                return ResourceManager.GetString("TextTakeoffSetting", resourceCulture);
            }
        }
        
        public static string TextTakingoff {
            get {
                return ResourceManager.GetString("TextTakingoff", resourceCulture);
            }
        }
        
        public static string TextTargetDesendRate {
            get {
                return ResourceManager.GetString("TextTargetDesendRate", resourceCulture);
            }
        }
        
        public static string TextTelemetricData {
            get {
                return ResourceManager.GetString("TextTelemetricData", resourceCulture);
            }
        }
        
        public static string TextTelemetryDataRelay {
            get {
                return ResourceManager.GetString("TextTelemetryDataRelay", resourceCulture);
            }
        }
        
        public static string TextTestCameraErr {
            get {
                return ResourceManager.GetString("TextTestCameraErr", resourceCulture);
            }
        }
        
        public static string TextTestSuccessful {
            get {
                return ResourceManager.GetString("TextTestSuccessful", resourceCulture);
            }
        }
        
        public static string TextTestWarning {
            get {
                return ResourceManager.GetString("TextTestWarning", resourceCulture);
            }
        }
        
        public static string TextTFCardFail {
            get {
                return ResourceManager.GetString("TextTFCardFail", resourceCulture);
            }
        }
        
        public static string TextThrottle {
            get {
                return ResourceManager.GetString("TextThrottle", resourceCulture);
            }
        }
        
        public static string TextTiandituKey {
            get {
                return ResourceManager.GetString("TextTiandituKey", resourceCulture);
            }
        }
        
        public static string TextTiandituKeyFormatErr {
            get {
                return ResourceManager.GetString("TextTiandituKeyFormatErr", resourceCulture);
            }
        }
        
        public static string TextTime {
            get {
                return ResourceManager.GetString("TextTime", resourceCulture);
            }
        }
        
        public static string TextTimingBroadcast {
            get {
                return ResourceManager.GetString("TextTimingBroadcast", resourceCulture);
            }
        }
        
        public static string TextTimingBroadcastDefault {
            get {
                return ResourceManager.GetString("TextTimingBroadcastDefault", resourceCulture);
            }
        }
        
        public static string TextTimingBroadcastSupportAttribute {
            get {
                return ResourceManager.GetString("TextTimingBroadcastSupportAttribute", resourceCulture);
            }
        }
        
        public static string TextToLandCirclePoint {
            get {
                return ResourceManager.GetString("TextToLandCirclePoint", resourceCulture);
            }
        }
        
        public static string TextToMissionPoint {
            get {
                return ResourceManager.GetString("TextToMissionPoint", resourceCulture);
            }
        }
        
        public static string TextToolTipAbsoluteAlt {
            get {
                return ResourceManager.GetString("TextToolTipAbsoluteAlt", resourceCulture);
            }
        }
        
        public static string TextToolTipAerialChangeStartPoint {
            get {
                return ResourceManager.GetString("TextToolTipAerialChangeStartPoint", resourceCulture);
            }
        }
        
        public static string TextToolTipChangeAlt {
            get {
                return ResourceManager.GetString("TextToolTipChangeAlt", resourceCulture);
            }
        }
        
        public static string TextToolTipCurrentFlightVoyage {
            get {
                return ResourceManager.GetString("TextToolTipCurrentFlightVoyage", resourceCulture);
            }
        }
        
        public static string TextToolTipDifficultTerrain {
            get {
                return ResourceManager.GetString("TextToolTipDifficultTerrain", resourceCulture);
            }
        }
        
        public static string TextToolTipDistToHome {
            get {
                return ResourceManager.GetString("TextToolTipDistToHome", resourceCulture);
            }
        }
        
        public static string TextToolTipFlyToStartPoit {
            get {
                return ResourceManager.GetString("TextToolTipFlyToStartPoit", resourceCulture);
            }
        }
        
        public static string TextToolTipOptimizeSurvey {
            get {
                return ResourceManager.GetString("TextToolTipOptimizeSurvey", resourceCulture);
            }
        }
        
        public static string TextToolTipRelativeAlt {
            get {
                return ResourceManager.GetString("TextToolTipRelativeAlt", resourceCulture);
            }
        }
        
        public static string TextToolTipResumeMission {
            get {
                return ResourceManager.GetString("TextToolTipResumeMission", resourceCulture);
            }
        }
        
        public static string TextToolTipSetLandPoint {
            get {
                return ResourceManager.GetString("TextToolTipSetLandPoint", resourceCulture);
            }
        }
        
        public static string TextToolTipSetLoiterPoint {
            get {
                return ResourceManager.GetString("TextToolTipSetLoiterPoint", resourceCulture);
            }
        }
        
        public static string TextToolTipSetStartPoint {
            get {
                return ResourceManager.GetString("TextToolTipSetStartPoint", resourceCulture);
            }
        }
        
        public static string TextToolTipStartMission {
            get {
                return ResourceManager.GetString("TextToolTipStartMission", resourceCulture);
            }
        }
        
        public static string TextToolTipUseRadio {
            get {
                return ResourceManager.GetString("TextToolTipUseRadio", resourceCulture);
            }
        }
        
        public static string TextToolTipUseTerrain {
            get {
                return ResourceManager.GetString("TextToolTipUseTerrain", resourceCulture);
            }
        }
        
        public static string TextToolTipUseTerrainSetStartPoint {
            get {
                return ResourceManager.GetString("TextToolTipUseTerrainSetStartPoint", resourceCulture);
            }
        }
        
        public static string TextTooManyPointsToGenerate {
            get {
                return ResourceManager.GetString("TextTooManyPointsToGenerate", resourceCulture);
            }
        }
        
        public static string TextTooPoints {
            get {
                return ResourceManager.GetString("TextTooPoints", resourceCulture);
            }
        }
        
        public static string TextToTakeoffPoit {
            get {
                return ResourceManager.GetString("TextToTakeoffPoit", resourceCulture);
            }
        }
        
        public static string TextTotalMileage {
            get {
                return ResourceManager.GetString("TextTotalMileage", resourceCulture);
            }
        }
        
        public static string TextTotalRouteOver {
            get {
                return ResourceManager.GetString("TextTotalRouteOver", resourceCulture);
            }
        }
        
        public static string TextTotalWaypoints {
            get {
                return ResourceManager.GetString("TextTotalWaypoints", resourceCulture);
            }
        }
        
        public static string TextTrackPointvelocity {
            get {
                return ResourceManager.GetString("TextTrackPointvelocity", resourceCulture);
            }
        }
        
        public static string TextTransiontTimeoutWarning {
            get {
                return ResourceManager.GetString("TextTransiontTimeoutWarning", resourceCulture);
            }
        }
        
        public static string TextTransitionFailWarning {
            get {
                return ResourceManager.GetString("TextTransitionFailWarning", resourceCulture);
            }
        }
        
        public static string TextTransmitRTCM {
            get {
                return ResourceManager.GetString("TextTransmitRTCM", resourceCulture);
            }
        }
        
        public static string TextTransmittingCommand {
            get {
                return ResourceManager.GetString("TextTransmittingCommand", resourceCulture);
            }
        }
        
        public static string TextTurnDirectin {
            get {
                return ResourceManager.GetString("TextTurnDirectin", resourceCulture);
            }
        }
        
        public static string TextTurnDistance {
            get {
                return ResourceManager.GetString("TextTurnDistance", resourceCulture);
            }
        }
        
        public static string TextTwoPointsDist {
            get {
                return ResourceManager.GetString("TextTwoPointsDist", resourceCulture);
            }
        }
        
        public static string TextUnableGetLinearDistanceParam {
            get {
                return ResourceManager.GetString("TextUnableGetLinearDistanceParam", resourceCulture);
            }
        }
        
        public static string TextUnableGetTakeoffAngle {
            get {
                return ResourceManager.GetString("TextUnableGetTakeoffAngle", resourceCulture);
            }
        }
        
        public static string TextUnableSetTakeoffAngle {
            get {
                return ResourceManager.GetString("TextUnableSetTakeoffAngle", resourceCulture);
            }
        }
        
        public static string TextUndo {
            get {
                return ResourceManager.GetString("TextUndo", resourceCulture);
            }
        }
        
        public static string TextUnexOccur {
            get {
                return ResourceManager.GetString("TextUnexOccur", resourceCulture);
            }
        }
        
        public static string TextUnexpectedPosErr {
            get {
                return ResourceManager.GetString("TextUnexpectedPosErr", resourceCulture);
            }
        }
        
        public static string TextUnitTimes {
            get {
                return ResourceManager.GetString("TextUnitTimes", resourceCulture);
            }
        }
        
        public static string TextUnlockTab {
            get {
                return ResourceManager.GetString("TextUnlockTab", resourceCulture);
            }
        }
        
        public static string TextUnnamedSurveyAreaFmt {
            get {
                return ResourceManager.GetString("TextUnnamedSurveyAreaFmt", resourceCulture);
            }
        }
        
        public static string TextUp {
            get {
                return ResourceManager.GetString("TextUp", resourceCulture);
            }
        }
        
        public static string TextUpdate {
            get {
                return ResourceManager.GetString("TextUpdate", resourceCulture);
            }
        }
        
        public static string TextUpdateAndExecute {
            get {
                return ResourceManager.GetString("TextUpdateAndExecute", resourceCulture);
            }
        }
        
        public static string TextUpdateContent {
            get {
                return ResourceManager.GetString("TextUpdateContent", resourceCulture);
            }
        }
        
        public static string TextUpdateFailed {
            get {
                return ResourceManager.GetString("TextUpdateFailed", resourceCulture);
            }
        }
        
        public static string TextUpdateFirmware {
            get {
                return ResourceManager.GetString("TextUpdateFirmware", resourceCulture);
            }
        }
        
        public static string TextUpdateFirmwareTips1 {
            get {
                return ResourceManager.GetString("TextUpdateFirmwareTips1", resourceCulture);
            }
        }
        
        public static string TextUpdateFirmwareTips2 {
            get {
                return ResourceManager.GetString("TextUpdateFirmwareTips2", resourceCulture);
            }
        }
        
        public static string TextUpdateFirmwareTips3 {
            get {
                return ResourceManager.GetString("TextUpdateFirmwareTips3", resourceCulture);
            }
        }
        
        public static string TextUpdateFirmwireManual {
            get {
                return ResourceManager.GetString("TextUpdateFirmwireManual", resourceCulture);
            }
        }
        
        public static string TextUpdateGCS {
            get {
                return ResourceManager.GetString("TextUpdateGCS", resourceCulture);
            }
        }
        
        public static string TextUpdatePPKRTK {
            get {
                return ResourceManager.GetString("TextUpdatePPKRTK", resourceCulture);
            }
        }
        
        public static string TextUpdateProphet {
            get {
                return ResourceManager.GetString("TextUpdateProphet", resourceCulture);
            }
        }
        
        public static string TextUpdateRentParamFail {
            get {
                return ResourceManager.GetString("TextUpdateRentParamFail", resourceCulture);
            }
        }
        
        public static string TextUpdateSucceed {
            get {
                return ResourceManager.GetString("TextUpdateSucceed", resourceCulture);
            }
        }
        
        public static string TextUpdatingFirm {
            get {
                return ResourceManager.GetString("TextUpdatingFirm", resourceCulture);
            }
        }
        
        public static string TextUpFai {
            get {
                return ResourceManager.GetString("TextUpFai", resourceCulture);
            }
        }
        
        public static string TextUpFailRetry {
            get {
                return ResourceManager.GetString("TextUpFailRetry", resourceCulture);
            }
        }
        
        public static string TextUpFirmCmplt {
            get {
                return ResourceManager.GetString("TextUpFirmCmplt", resourceCulture);
            }
        }
        
        public static string TextUpFrimMsg {
            get {
                return ResourceManager.GetString("TextUpFrimMsg", resourceCulture);
            }
        }
        
        public static string TextUpLandFail {
            get {
                return ResourceManager.GetString("TextUpLandFail", resourceCulture);
            }
        }
        
        public static string TextUploadCancel {
            get {
                return ResourceManager.GetString("TextUploadCancel", resourceCulture);
            }
        }
        
        public static string TextUploading {
            get {
                return ResourceManager.GetString("TextUploading", resourceCulture);
            }
        }
        
        public static string TextUploadingPoints {
            get {
                return ResourceManager.GetString("TextUploadingPoints", resourceCulture);
            }
        }
        
        public static string TextUploadingSetting {
            get {
                return ResourceManager.GetString("TextUploadingSetting", resourceCulture);
            }
        }
        
        public static string TextUploadToProphet {
            get {
                return ResourceManager.GetString("TextUploadToProphet", resourceCulture);
            }
        }
        
        public static string TextUploadUSBTips {
            get {
                return ResourceManager.GetString("TextUploadUSBTips", resourceCulture);
            }
        }
        
        public static string TextUpPPKFirmMsg {
            get {
                return ResourceManager.GetString("TextUpPPKFirmMsg", resourceCulture);
            }
        }
        
        public static string TextUpSucceed {
            get {
                return ResourceManager.GetString("TextUpSucceed", resourceCulture);
            }
        }
        
        public static string TextUpWpFail {
            get {
                return ResourceManager.GetString("TextUpWpFail", resourceCulture);
            }
        }
        
        public static string TextUse_Ref_elevation {
            get {
                return ResourceManager.GetString("TextUse_Ref_elevation", resourceCulture);
            }
        }
        
        public static string TextUseAllCompass {
            get {
                return ResourceManager.GetString("TextUseAllCompass", resourceCulture);
            }
        }
        
        public static string TextUseCatapult {
            get {
                return ResourceManager.GetString("TextUseCatapult", resourceCulture);
            }
        }
        
        public static string TextUsePPK {
            get {
                return ResourceManager.GetString("TextUsePPK", resourceCulture);
            }
        }
        
        public static string TextUseRadio {
            get {
                return ResourceManager.GetString("TextUseRadio", resourceCulture);
            }
        }
        
        public static string TextUseTerrain {
            get {
                return ResourceManager.GetString("TextUseTerrain", resourceCulture);
            }
        }
        
        public static string TextUseTerrMsg {
            get {
                return ResourceManager.GetString("TextUseTerrMsg", resourceCulture);
            }
        }
        
        public static string TextValErrCheck {
            get {
                return ResourceManager.GetString("TextValErrCheck", resourceCulture);
            }
        }
        
        public static string TextVerifyFail {
            get {
                return ResourceManager.GetString("TextVerifyFail", resourceCulture);
            }
        }
        
        public static string TextVerifying {
            get {
                return ResourceManager.GetString("TextVerifying", resourceCulture);
            }
        }
        
        public static string TextVerNotMatch {
            get {
                return ResourceManager.GetString("TextVerNotMatch", resourceCulture);
            }
        }
        
        public static string TextVersionNotCompatibleFmt {
            get {
                return ResourceManager.GetString("TextVersionNotCompatibleFmt", resourceCulture);
            }
        }
        
        public static string TextVibe {
            get {
                return ResourceManager.GetString("TextVibe", resourceCulture);
            }
        }
        
        public static string TextVibezBad {
            get {
                return ResourceManager.GetString("TextVibezBad", resourceCulture);
            }
        }
        
        public static string TextVibezExcellent {
            get {
                return ResourceManager.GetString("TextVibezExcellent", resourceCulture);
            }
        }
        
        public static string TextVibezGood {
            get {
                return ResourceManager.GetString("TextVibezGood", resourceCulture);
            }
        }
        
        public static string TextVibezMedium {
            get {
                return ResourceManager.GetString("TextVibezMedium", resourceCulture);
            }
        }
        
        public static string TextVibezSerious {
            get {
                return ResourceManager.GetString("TextVibezSerious", resourceCulture);
            }
        }
        
        public static string TextVibrationWarning {
            get {
                return ResourceManager.GetString("TextVibrationWarning", resourceCulture);
            }
        }
        
        public static string TextVideoShowHide {
            get {
                return ResourceManager.GetString("TextVideoShowHide", resourceCulture);
            }
        }
        
        public static string TextVideoStart {
            get {
                return ResourceManager.GetString("TextVideoStart", resourceCulture);
            }
        }
        
        public static string TextVideoStop {
            get {
                return ResourceManager.GetString("TextVideoStop", resourceCulture);
            }
        }
        
        public static string TextVideoTrackingOnOff {
            get {
                return ResourceManager.GetString("TextVideoTrackingOnOff", resourceCulture);
            }
        }
        
        public static string TextWaitBaseStab {
            get {
                return ResourceManager.GetString("TextWaitBaseStab", resourceCulture);
            }
        }
        
        public static string TextWaitGPSRetry {
            get {
                return ResourceManager.GetString("TextWaitGPSRetry", resourceCulture);
            }
        }
        
        public static string TextWaitGPSStab {
            get {
                return ResourceManager.GetString("TextWaitGPSStab", resourceCulture);
            }
        }
        
        public static string TextWaitLocate {
            get {
                return ResourceManager.GetString("TextWaitLocate", resourceCulture);
            }
        }
        
        public static string TextWaringAfterArmed {
            get {
                return ResourceManager.GetString("TextWaringAfterArmed", resourceCulture);
            }
        }
        
        public static string TextWarning {
            get {
                return ResourceManager.GetString("TextWarning", resourceCulture);
            }
        }
        
        public static string TextWarningBeforeArmed {
            get {
                return ResourceManager.GetString("TextWarningBeforeArmed", resourceCulture);
            }
        }
        
        public static string TextWarningCode {
            get {
                return ResourceManager.GetString("TextWarningCode", resourceCulture);
            }
        }
        
        public static string TextWayPoint {
            get {
                return ResourceManager.GetString("TextWayPoint", resourceCulture);
            }
        }
        
        public static string TextWaypointAltitudeDataError {
            get {
                return ResourceManager.GetString("TextWaypointAltitudeDataError", resourceCulture);
            }
        }
        
        public static string TextWaypointCirlce {
            get {
                return ResourceManager.GetString("TextWaypointCirlce", resourceCulture);
            }
        }
        
        public static string TextWaypointLine {
            get {
                return ResourceManager.GetString("TextWaypointLine", resourceCulture);
            }
        }
        
        public static string TextWayPointShort {
            get {
                return ResourceManager.GetString("TextWayPointShort", resourceCulture);
            }
        }
        
        public static string TextWaypointTask {
            get {
                return ResourceManager.GetString("TextWaypointTask", resourceCulture);
            }
        }
        
        public static string TextWaypointType {
            get {
                return ResourceManager.GetString("TextWaypointType", resourceCulture);
            }
        }
        
        public static string TextWaypointTypeCircle {
            get {
                return ResourceManager.GetString("TextWaypointTypeCircle", resourceCulture);
            }
        }
        
        public static string TextWaypointTypeLine {
            get {
                return ResourceManager.GetString("TextWaypointTypeLine", resourceCulture);
            }
        }
        
        public static string TextWindHigh {
            get {
                return ResourceManager.GetString("TextWindHigh", resourceCulture);
            }
        }
        
        public static string TextWindHighReturn {
            get {
                return ResourceManager.GetString("TextWindHighReturn", resourceCulture);
            }
        }
        
        public static string TextWireless {
            get {
                return ResourceManager.GetString("TextWireless", resourceCulture);
            }
        }
        
        public static string TextWirlessIPMsg {
            get {
                return ResourceManager.GetString("TextWirlessIPMsg", resourceCulture);
            }
        }
        
        public static string TextWirlessPortMsg {
            get {
                return ResourceManager.GetString("TextWirlessPortMsg", resourceCulture);
            }
        }
        
        public static string TextWithNoElevationData {
            get {
                return ResourceManager.GetString("TextWithNoElevationData", resourceCulture);
            }
        }
        
        public static string TextWorkArea {
            get {
                return ResourceManager.GetString("TextWorkArea", resourceCulture);
            }
        }
        
        public static string TextWPFClearTrack {
            get {
                return ResourceManager.GetString("TextWPFClearTrack", resourceCulture);
            }
        }
        
        public static string TextWPFShowTrack {
            get {
                return ResourceManager.GetString("TextWPFShowTrack", resourceCulture);
            }
        }
    }
}
