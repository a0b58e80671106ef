namespace UAV.Properties {
    public partial class Resources {
        public static string TextAngle {
            get {
                return ResourceManager.GetString("TextAngle", resourceCulture);
            }
        }
        public static string TextAntennaHeightErr {
            get {
                return ResourceManager.GetString("TextAntennaHeightErr", resourceCulture);
            }
        }
        public static string TextAppendWaypoint {
            get {
                return ResourceManager.GetString("TextAppendWaypoint", resourceCulture);
            }
        }
        public static string TextApply {
            get {
                return ResourceManager.GetString("TextApply", resourceCulture);
            }
        }
        public static string TextAppSET {
            get {
                return ResourceManager.GetString("TextAppSET", resourceCulture);
            }
        }
        public static string TextAreaPerImage {
            get {
                return ResourceManager.GetString("TextAreaPerImage", resourceCulture);
            }
        }
        public static string TextArmed {
            get {
                return ResourceManager.GetString("TextArmed", resourceCulture);
            }
        }
        public static string TextArmed1 {
            get {
                return ResourceManager.GetString("TextArmed1", resourceCulture);
            }
        }
        public static string TextArmed2 {
            get {
                return ResourceManager.GetString("TextArmed2", resourceCulture);
            }
        }
        public static string TextArmedMouseMoveWarn {
            get {
                return ResourceManager.GetString("TextArmedMouseMoveWarn", resourceCulture);
            }
        }
        public static string TextArmedStatus {
            get {
                return ResourceManager.GetString("TextArmedStatus", resourceCulture);
            }
        }
        public static string TextArmFail {
            get {
                return ResourceManager.GetString("TextArmFail", resourceCulture);
            }
        }
        public static string TextArmRentException {
            get {
                return ResourceManager.GetString("TextArmRentException", resourceCulture);
            }
        }
        public static string TextAroundFlyType {
            get {
                return ResourceManager.GetString("TextAroundFlyType", resourceCulture);
            }
        }
        public static string TextARSP {
            get {
                return ResourceManager.GetString("TextARSP", resourceCulture);
            }
        }
        public static string TextArspCheck {
            get {
                return ResourceManager.GetString("TextArspCheck", resourceCulture);
            }
        }
        public static string TextArspErrMsg {
            get {
                return ResourceManager.GetString("TextArspErrMsg", resourceCulture);
            }
        }
        public static string TextASinAcos {
            get {
                return ResourceManager.GetString("TextASinAcos", resourceCulture);
            }
        }
        public static string TextAskAbortLand {
            get {
                return ResourceManager.GetString("TextAskAbortLand", resourceCulture);
            }
        }
        public static string TextAskClearPoints {
            get {
                return ResourceManager.GetString("TextAskClearPoints", resourceCulture);
            }
        }
        public static string TextAskConnectRtk {
            get {
                return ResourceManager.GetString("TextAskConnectRtk", resourceCulture);
            }
        }
        public static string TextAskDisarm {
            get {
                return ResourceManager.GetString("TextAskDisarm", resourceCulture);
            }
        }
        public static string TextAskDisUsb {
            get {
                return ResourceManager.GetString("TextAskDisUsb", resourceCulture);
            }
        }
        public static string TextAskDownPosFmt {
            get {
                return ResourceManager.GetString("TextAskDownPosFmt", resourceCulture);
            }
        }
        public static string TextAskDownPosFmt2 {
            get {
                return ResourceManager.GetString("TextAskDownPosFmt2", resourceCulture);
            }
        }
        public static string TextAskExportNoPPK {
            get {
                return ResourceManager.GetString("TextAskExportNoPPK", resourceCulture);
            }
        }
        public static string TextAskForMoto_Test {
            get {
                return ResourceManager.GetString("TextAskForMoto_Test", resourceCulture);
            }
        }
        public static string TextAskForResetLandPoint {
            get {
                return ResourceManager.GetString("TextAskForResetLandPoint", resourceCulture);
            }
        }
        public static string TextAskForSatellite {
            get {
                return ResourceManager.GetString("TextAskForSatellite", resourceCulture);
            }
        }
        public static string TextAskGCSUpdate {
            get {
                return ResourceManager.GetString("TextAskGCSUpdate", resourceCulture);
            }
        }
        public static string TextAskLand {
            get {
                return ResourceManager.GetString("TextAskLand", resourceCulture);
            }
        }
        public static string TextAskNoRtkDev {
            get {
                return ResourceManager.GetString("TextAskNoRtkDev", resourceCulture);
            }
        }
        public static string TextAskNoRtkFix {
            get {
                return ResourceManager.GetString("TextAskNoRtkFix", resourceCulture);
            }
        }
        public static string TextAskRadius {
            get {
                return ResourceManager.GetString("TextAskRadius", resourceCulture);
            }
        }
        public static string TextAskResumeMission {
            get {
                return ResourceManager.GetString("TextAskResumeMission", resourceCulture);
            }
        }
        public static string TextAskSetLand {
            get {
                return ResourceManager.GetString("TextAskSetLand", resourceCulture);
            }
        }
        public static string TextAskStopPos {
            get {
                return ResourceManager.GetString("TextAskStopPos", resourceCulture);
            }
        }
        public static string TextAskStopPPK {
            get {
                return ResourceManager.GetString("TextAskStopPPK", resourceCulture);
            }
        }
        public static string TextAskSyncWay {
            get {
                return ResourceManager.GetString("TextAskSyncWay", resourceCulture);
            }
        }
        public static string TextAskUpFirm {
            get {
                return ResourceManager.GetString("TextAskUpFirm", resourceCulture);
            }
        }
        public static string TextAskUploadFail {
            get {
                return ResourceManager.GetString("TextAskUploadFail", resourceCulture);
            }
        }
        public static string TextAskUpSmallWp {
            get {
                return ResourceManager.GetString("TextAskUpSmallWp", resourceCulture);
            }
        }
        public static string TextAssistedFlightWarning {
            get {
                return ResourceManager.GetString("TextAssistedFlightWarning", resourceCulture);
            }
        }
        public static string TextAtan {
            get {
                return ResourceManager.GetString("TextAtan", resourceCulture);
            }
        }
        public static string TextAtLandCirclePoint {
            get {
                return ResourceManager.GetString("TextAtLandCirclePoint", resourceCulture);
            }
        }
        public static string TextAtMissinPoint {
            get {
                return ResourceManager.GetString("TextAtMissinPoint", resourceCulture);
            }
        }
        public static string TextAtoAmslTooltip {
            get {
                return ResourceManager.GetString("TextAtoAmslTooltip", resourceCulture);
            }
        }
        public static string TextAtTakeoffPoint {
            get {
                return ResourceManager.GetString("TextAtTakeoffPoint", resourceCulture);
            }
        }
        public static string TextAutoconfiguration {
            get {
                return ResourceManager.GetString("TextAutoconfiguration", resourceCulture);
            }
        }
        public static string TextAutoElevationDownloadingData {
            get {
                return ResourceManager.GetString("TextAutoElevationDownloadingData", resourceCulture);
            }
        }
        public static string TextAutoElevationPartition {
            get {
                return ResourceManager.GetString("TextAutoElevationPartition", resourceCulture);
            }
        }
        public static string TextAutoElevationPartitionCarryThresholdTooltip {
            get {
                return ResourceManager.GetString("TextAutoElevationPartitionCarryThresholdTooltip", resourceCulture);
            }
        }
        public static string TextAutoElevationPartitionComplete {
            get {
                return ResourceManager.GetString("TextAutoElevationPartitionComplete", resourceCulture);
            }
        }
        public static string TextAutoElevationPartitionScaleTooltip {
            get {
                return ResourceManager.GetString("TextAutoElevationPartitionScaleTooltip", resourceCulture);
            }
        }
        public static string TextAutoElevationPartitionTooltip {
            get {
                return ResourceManager.GetString("TextAutoElevationPartitionTooltip", resourceCulture);
            }
        }
        public static string TextAutoElevationRoute {
            get {
                return ResourceManager.GetString("TextAutoElevationRoute", resourceCulture);
            }
        }
        public static string TextAutoElevationRouteTooltip {
            get {
                return ResourceManager.GetString("TextAutoElevationRouteTooltip", resourceCulture);
            }
        }
        public static string TextAutoMatchPic {
            get {
                return ResourceManager.GetString("TextAutoMatchPic", resourceCulture);
            }
        }
        public static string TextAutomaticBackupParameterFiles {
            get {
                return ResourceManager.GetString("TextAutomaticBackupParameterFiles", resourceCulture);
            }
        }
        public static string TextAutoNext {
            get {
                return ResourceManager.GetString("TextAutoNext", resourceCulture);
            }
        }
        public static string TextAutopilotCalibrationMode {
            get {
                return ResourceManager.GetString("TextAutopilotCalibrationMode", resourceCulture);
            }
        }
        public static string TextAutopilotInstallDown {
            get {
                return ResourceManager.GetString("TextAutopilotInstallDown", resourceCulture);
            }
        }
        public static string TextAutopilotInstallForward {
            get {
                return ResourceManager.GetString("TextAutopilotInstallForward", resourceCulture);
            }
        }
        public static string TextAutopilotInstallLeftWing {
            get {
                return ResourceManager.GetString("TextAutopilotInstallLeftWing", resourceCulture);
            }
        }
        public static string TextAutopilotInstallRightWing {
            get {
                return ResourceManager.GetString("TextAutopilotInstallRightWing", resourceCulture);
            }
        }
        public static string TextAutopilotNotDetected {
            get {
                return ResourceManager.GetString("TextAutopilotNotDetected", resourceCulture);
            }
        }
        public static string TextAutopilotParameter {
            get {
                return ResourceManager.GetString("TextAutopilotParameter", resourceCulture);
            }
        }
        public static string TextAutopilotRestart {
            get {
                return ResourceManager.GetString("TextAutopilotRestart", resourceCulture);
            }
        }
        public static string TextAutopilotSettings {
            get {
                return ResourceManager.GetString("TextAutopilotSettings", resourceCulture);
            }
        }
        public static string TextAutopilotSettingsSave {
            get {
                return ResourceManager.GetString("TextAutopilotSettingsSave", resourceCulture);
            }
        }
        public static string TextAvailMileage {
            get {
                return ResourceManager.GetString("TextAvailMileage", resourceCulture);
            }
        }
        public static string TextAvailMileageOverErr {
            get {
                return ResourceManager.GetString("TextAvailMileageOverErr", resourceCulture);
            }
        }
        public static string TextAvailMileageWarningFmt {
            get {
                return ResourceManager.GetString("TextAvailMileageWarningFmt", resourceCulture);
            }
        }
        public static string TextAverageHeightToGround {
            get {
                return ResourceManager.GetString("TextAverageHeightToGround", resourceCulture);
            }
        }
        public static string TextAverageTerrainElevation {
            get {
                return ResourceManager.GetString("TextAverageTerrainElevation", resourceCulture);
            }
        }
        public static string TextAveResolution {
            get {
                return ResourceManager.GetString("TextAveResolution", resourceCulture);
            }
        }
        public static string TextAzimuth {
            get {
                return ResourceManager.GetString("TextAzimuth", resourceCulture);
            }
        }
        public static string TextBackupBattVolt {
            get {
                return ResourceManager.GetString("TextBackupBattVolt", resourceCulture);
            }
        }
        public static string TextBackupParameterFile {
            get {
                return ResourceManager.GetString("TextBackupParameterFile", resourceCulture);
            }
        }
        public static string TextBackupParamsError {
            get {
                return ResourceManager.GetString("TextBackupParamsError", resourceCulture);
            }
        }
        public static string TextBackupParamsPath {
            get {
                return ResourceManager.GetString("TextBackupParamsPath", resourceCulture);
            }
        }
        public static string TextBaroErr {
            get {
                return ResourceManager.GetString("TextBaroErr", resourceCulture);
            }
        }
        public static string TextBaroErrMsg {
            get {
                return ResourceManager.GetString("TextBaroErrMsg", resourceCulture);
            }
        }
        public static string TextBaseAlt {
            get {
                return ResourceManager.GetString("TextBaseAlt", resourceCulture);
            }
        }
        public static string TextBaseAntenHght {
            get {
                return ResourceManager.GetString("TextBaseAntenHght", resourceCulture);
            }
        }
        public static string TextBaseBattary {
            get {
                return ResourceManager.GetString("TextBaseBattary", resourceCulture);
            }
        }
        public static string TextBaseFileErrCheck {
            get {
                return ResourceManager.GetString("TextBaseFileErrCheck", resourceCulture);
            }
        }
        public static string TextBaseLat {
            get {
                return ResourceManager.GetString("TextBaseLat", resourceCulture);
            }
        }
        public static string TextBaseLng {
            get {
                return ResourceManager.GetString("TextBaseLng", resourceCulture);
            }
        }
        public static string TextBasePos {
            get {
                return ResourceManager.GetString("TextBasePos", resourceCulture);
            }
        }
        public static string TextBasePosErr {
            get {
                return ResourceManager.GetString("TextBasePosErr", resourceCulture);
            }
        }
        public static string TextBasePPKNoData {
            get {
                return ResourceManager.GetString("TextBasePPKNoData", resourceCulture);
            }
        }
        public static string TextBaseSatellite {
            get {
                return ResourceManager.GetString("TextBaseSatellite", resourceCulture);
            }
        }
        public static string TextBaseStationCheck {
            get {
                return ResourceManager.GetString("TextBaseStationCheck", resourceCulture);
            }
        }
        public static string TextBaseStatus {
            get {
                return ResourceManager.GetString("TextBaseStatus", resourceCulture);
            }
        }
        public static string TextBatchAdjustment {
            get {
                return ResourceManager.GetString("TextBatchAdjustment", resourceCulture);
            }
        }
        public static string TextBatchModifying {
            get {
                return ResourceManager.GetString("TextBatchModifying", resourceCulture);
            }
        }
        public static string TextBATT {
            get {
                return ResourceManager.GetString("TextBATT", resourceCulture);
            }
        }
        public static string TextBatt0S {
            get {
                return ResourceManager.GetString("TextBatt0S", resourceCulture);
            }
        }
        public static string TextBatt10S {
            get {
                return ResourceManager.GetString("TextBatt10S", resourceCulture);
            }
        }
        public static string TextBatt11S {
            get {
                return ResourceManager.GetString("TextBatt11S", resourceCulture);
            }
        }
        public static string TextBatt12S {
            get {
                return ResourceManager.GetString("TextBatt12S", resourceCulture);
            }
        }
        public static string TextBatt13S {
            get {
                return ResourceManager.GetString("TextBatt13S", resourceCulture);
            }
        }
        public static string TextBatt14S {
            get {
                return ResourceManager.GetString("TextBatt14S", resourceCulture);
            }
        }
        public static string TextBatt1S {
            get {
                return ResourceManager.GetString("TextBatt1S", resourceCulture);
            }
        }
        public static string TextBatt2S {
            get {
                return ResourceManager.GetString("TextBatt2S", resourceCulture);
            }
        }
        public static string TextBatt3S {
            get {
                return ResourceManager.GetString("TextBatt3S", resourceCulture);
            }
        }
        public static string TextBatt4S {
            get {
                return ResourceManager.GetString("TextBatt4S", resourceCulture);
            }
        }
        public static string TextBatt5S {
            get {
                return ResourceManager.GetString("TextBatt5S", resourceCulture);
            }
        }
        public static string TextBatt6S {
            get {
                return ResourceManager.GetString("TextBatt6S", resourceCulture);
            }
        }
        public static string TextBatt7S {
            get {
                return ResourceManager.GetString("TextBatt7S", resourceCulture);
            }
        }
        public static string TextBatt8S {
            get {
                return ResourceManager.GetString("TextBatt8S", resourceCulture);
            }
        }
        public static string TextBatt9S {
            get {
                return ResourceManager.GetString("TextBatt9S", resourceCulture);
            }
        }
        public static string TextBattBattType {
            get {
                return ResourceManager.GetString("TextBattBattType", resourceCulture);
            }
        }
        public static string TextBattCells {
            get {
                return ResourceManager.GetString("TextBattCells", resourceCulture);
            }
        }
        public static string TextBattEmpty {
            get {
                return ResourceManager.GetString("TextBattEmpty", resourceCulture);
            }
        }
        public static string TextBatterayRemain {
            get {
                return ResourceManager.GetString("TextBatterayRemain", resourceCulture);
            }
        }
        public static string TextBatteryCalibration {
            get {
                return ResourceManager.GetString("TextBatteryCalibration", resourceCulture);
            }
        }
        public static string TextBatteryRecalibrated {
            get {
                return ResourceManager.GetString("TextBatteryRecalibrated", resourceCulture);
            }
        }
        public static string TextBattHighVoltage {
            get {
                return ResourceManager.GetString("TextBattHighVoltage", resourceCulture);
            }
        }
        public static string TextBattLowErr {
            get {
                return ResourceManager.GetString("TextBattLowErr", resourceCulture);
            }
        }
        public static string TextBattLowReturnWarning {
            get {
                return ResourceManager.GetString("TextBattLowReturnWarning", resourceCulture);
            }
        }
        public static string TextBattRTLVoltage {
            get {
                return ResourceManager.GetString("TextBattRTLVoltage", resourceCulture);
            }
        }
        public static string TextBattStandardVoltage {
            get {
                return ResourceManager.GetString("TextBattStandardVoltage", resourceCulture);
            }
        }
        public static string TextBeforeTransit {
            get {
                return ResourceManager.GetString("TextBeforeTransit", resourceCulture);
            }
        }
        public static string TextBlockSurveyArea {
            get {
                return ResourceManager.GetString("TextBlockSurveyArea", resourceCulture);
            }
        }
        public static string TextBoardFirmNotMatch {
            get {
                return ResourceManager.GetString("TextBoardFirmNotMatch", resourceCulture);
            }
        }
        public static string TextBootloaderVersion {
            get {
                return ResourceManager.GetString("TextBootloaderVersion", resourceCulture);
            }
        }
        public static string TextBrowse {
            get {
                return ResourceManager.GetString("TextBrowse", resourceCulture);
            }
        }
        public static string TextCacheMap {
            get {
                return ResourceManager.GetString("TextCacheMap", resourceCulture);
            }
        }
        public static string TextCalcResult {
            get {
                return ResourceManager.GetString("TextCalcResult", resourceCulture);
            }
        }
        public static string TextCalculatingTool {
            get {
                return ResourceManager.GetString("TextCalculatingTool", resourceCulture);
            }
        }
        public static string TextCalibArsp {
            get {
                return ResourceManager.GetString("TextCalibArsp", resourceCulture);
            }
        }
        public static string TextCalibArspFail {
            get {
                return ResourceManager.GetString("TextCalibArspFail", resourceCulture);
            }
        }
        public static string TextCalibArspSucc {
            get {
                return ResourceManager.GetString("TextCalibArspSucc", resourceCulture);
            }
        }
        public static string TextCalibArspTips {
            get {
                return ResourceManager.GetString("TextCalibArspTips", resourceCulture);
            }
        }
        public static string TextCalibCompass {
            get {
                return ResourceManager.GetString("TextCalibCompass", resourceCulture);
            }
        }
        public static string TextCalibingArsp {
            get {
                return ResourceManager.GetString("TextCalibingArsp", resourceCulture);
            }
        }
        public static string TextCalibration {
            get {
                return ResourceManager.GetString("TextCalibration", resourceCulture);
            }
        }
        public static string TextCalibrationAccel {
            get {
                return ResourceManager.GetString("TextCalibrationAccel", resourceCulture);
            }
        }
        public static string TextCalibrationCompassInterference {
            get {
                return ResourceManager.GetString("TextCalibrationCompassInterference", resourceCulture);
            }
        }
        public static string TextCalibrationDone {
            get {
                return ResourceManager.GetString("TextCalibrationDone", resourceCulture);
            }
        }
        public static string TextCalibrationLevel {
            get {
                return ResourceManager.GetString("TextCalibrationLevel", resourceCulture);
            }
        }
        public static string TextCalibrationStart {
            get {
                return ResourceManager.GetString("TextCalibrationStart", resourceCulture);
            }
        }
        public static string TextCalibRudder {
            get {
                return ResourceManager.GetString("TextCalibRudder", resourceCulture);
            }
        }
        public static string TextCamera {
            get {
                return ResourceManager.GetString("TextCamera", resourceCulture);
            }
        }
        public static string TextCameraAction {
            get {
                return ResourceManager.GetString("TextCameraAction", resourceCulture);
            }
        }
        public static string TextCameraCheck {
            get {
                return ResourceManager.GetString("TextCameraCheck", resourceCulture);
            }
        }
        public static string TextCameraHotshoeError {
            get {
                return ResourceManager.GetString("TextCameraHotshoeError", resourceCulture);
            }
        }
        public static string TextCameraName {
            get {
                return ResourceManager.GetString("TextCameraName", resourceCulture);
            }
        }
        public static string TextCameraSetting {
            get {
                return ResourceManager.GetString("TextCameraSetting", resourceCulture);
            }
        }
        public static string TextCameraTest {
            get {
                return ResourceManager.GetString("TextCameraTest", resourceCulture);
            }
        }
        public static string TextCamPara {
            get {
                return ResourceManager.GetString("TextCamPara", resourceCulture);
            }
        }
        public static string TextCancel {
            get {
                return ResourceManager.GetString("TextCancel", resourceCulture);
            }
        }
        public static string TextCanceling {
            get {
                return ResourceManager.GetString("TextCanceling", resourceCulture);
            }
        }
        public static string TextCannotArmed {
            get {
                return ResourceManager.GetString("TextCannotArmed", resourceCulture);
            }
        }
        public static string TextCatapultSetErr {
            get {
                return ResourceManager.GetString("TextCatapultSetErr", resourceCulture);
            }
        }
        public static string TextCatapultSetTips {
            get {
                return ResourceManager.GetString("TextCatapultSetTips", resourceCulture);
            }
        }
        public static string TextCatapultTakeoffTips {
            get {
                return ResourceManager.GetString("TextCatapultTakeoffTips", resourceCulture);
            }
        }
        public static string TextCataTakeoff {
            get {
                return ResourceManager.GetString("TextCataTakeoff", resourceCulture);
            }
        }
        public static string TextCentimeters {
            get {
                return ResourceManager.GetString("TextCentimeters", resourceCulture);
            }
        }
        public static string TextCh {
            get {
                return ResourceManager.GetString("TextCh", resourceCulture);
            }
        }
        public static string TextChangeAltitudeASAP {
            get {
                return ResourceManager.GetString("TextChangeAltitudeASAP", resourceCulture);
            }
        }
        public static string TextChangeAltitudeLinear {
            get {
                return ResourceManager.GetString("TextChangeAltitudeLinear", resourceCulture);
            }
        }
        public static string TextChangeName {
            get {
                return ResourceManager.GetString("TextChangeName", resourceCulture);
            }
        }
        public static string TextChangeStartPoint {
            get {
                return ResourceManager.GetString("TextChangeStartPoint", resourceCulture);
            }
        }
        public static string TextChangleAltitudeMode {
            get {
                return ResourceManager.GetString("TextChangleAltitudeMode", resourceCulture);
            }
        }
        public static string TextChCameraTrigMode {
            get {
                return ResourceManager.GetString("TextChCameraTrigMode", resourceCulture);
            }
        }
        public static string TextChCh {
            get {
                return ResourceManager.GetString("TextChCh", resourceCulture);
            }
        }
        public static string TextCheck {
            get {
                return ResourceManager.GetString("TextCheck", resourceCulture);
            }
        }
        public static string TextCheck1Content1 {
            get {
                return ResourceManager.GetString("TextCheck1Content1", resourceCulture);
            }
        }
        public static string TextCheck1Content2 {
            get {
                return ResourceManager.GetString("TextCheck1Content2", resourceCulture);
            }
        }
        public static string TextCheck1Content3 {
            get {
                return ResourceManager.GetString("TextCheck1Content3", resourceCulture);
            }
        }
        public static string TextCheck1Content4 {
            get {
                return ResourceManager.GetString("TextCheck1Content4", resourceCulture);
            }
        }
        public static string TextCheck1Title {
            get {
                return ResourceManager.GetString("TextCheck1Title", resourceCulture);
            }
        }
        public static string TextCheck2Content1 {
            get {
                return ResourceManager.GetString("TextCheck2Content1", resourceCulture);
            }
        }
        public static string TextCheck2Content2 {
            get {
                return ResourceManager.GetString("TextCheck2Content2", resourceCulture);
            }
        }
        public static string TextCheck2Content3 {
            get {
                return ResourceManager.GetString("TextCheck2Content3", resourceCulture);
            }
        }
        public static string TextCheck2Content4 {
            get {
                return ResourceManager.GetString("TextCheck2Content4", resourceCulture);
            }
        }
        public static string TextCheck2Content5 {
            get {
                return ResourceManager.GetString("TextCheck2Content5", resourceCulture);
            }
        }
        public static string TextCheck2Title {
            get {
                return ResourceManager.GetString("TextCheck2Title", resourceCulture);
            }
        }
        public static string TextCheck3Content1 {
            get {
                return ResourceManager.GetString("TextCheck3Content1", resourceCulture);
            }
        }
        public static string TextCheck3Title {
            get {
                return ResourceManager.GetString("TextCheck3Title", resourceCulture);
            }
        }
        public static string TextCheck4Content1 {
            get {
                return ResourceManager.GetString("TextCheck4Content1", resourceCulture);
            }
        }
        public static string TextCheck4Content10 {
            get {
                return ResourceManager.GetString("TextCheck4Content10", resourceCulture);
            }
        }
        public static string TextCheck4Content11 {
            get {
                return ResourceManager.GetString("TextCheck4Content11", resourceCulture);
            }
        }
        public static string TextCheck4Content2 {
            get {
                return ResourceManager.GetString("TextCheck4Content2", resourceCulture);
            }
        }
        public static string TextCheck4Content3 {
            get {
                return ResourceManager.GetString("TextCheck4Content3", resourceCulture);
            }
        }
        public static string TextCheck4Content4 {
            get {
                return ResourceManager.GetString("TextCheck4Content4", resourceCulture);
            }
        }
        public static string TextCheck4Content5 {
            get {
                return ResourceManager.GetString("TextCheck4Content5", resourceCulture);
            }
        }
        public static string TextCheck4Content6 {
            get {
                return ResourceManager.GetString("TextCheck4Content6", resourceCulture);
            }
        }
        public static string TextCheck4Content7 {
            get {
                return ResourceManager.GetString("TextCheck4Content7", resourceCulture);
            }
        }
        public static string TextCheck4Content8 {
            get {
                return ResourceManager.GetString("TextCheck4Content8", resourceCulture);
            }
        }
        public static string TextCheck4Content9 {
            get {
                return ResourceManager.GetString("TextCheck4Content9", resourceCulture);
            }
        }
        public static string TextCheck4Title {
            get {
                return ResourceManager.GetString("TextCheck4Title", resourceCulture);
            }
        }
        public static string TextCheck5Content1 {
            get {
                return ResourceManager.GetString("TextCheck5Content1", resourceCulture);
            }
        }
        public static string TextCheck5Content2 {
            get {
                return ResourceManager.GetString("TextCheck5Content2", resourceCulture);
            }
        }
        public static string TextCheck5Content3 {
            get {
                return ResourceManager.GetString("TextCheck5Content3", resourceCulture);
            }
        }
        public static string TextCheck5Title {
            get {
                return ResourceManager.GetString("TextCheck5Title", resourceCulture);
            }
        }
        public static string TextCheckAirspeedComplete {
            get {
                return ResourceManager.GetString("TextCheckAirspeedComplete", resourceCulture);
            }
        }
        public static string TextCheckConfFail {
            get {
                return ResourceManager.GetString("TextCheckConfFail", resourceCulture);
            }
        }
        public static string TextCheckingConf {
            get {
                return ResourceManager.GetString("TextCheckingConf", resourceCulture);
            }
        }
        public static string TextCheckList {
            get {
                return ResourceManager.GetString("TextCheckList", resourceCulture);
            }
        }
        public static string TextCheckListAutoMode {
            get {
                return ResourceManager.GetString("TextCheckListAutoMode", resourceCulture);
            }
        }
        public static string TextCheckListClickTip {
            get {
                return ResourceManager.GetString("TextCheckListClickTip", resourceCulture);
            }
        }
        public static string TextCheckListMotorCheckTip {
            get {
                return ResourceManager.GetString("TextCheckListMotorCheckTip", resourceCulture);
            }
        }
        public static string TextCheckListMultirotorMotorCheck {
            get {
                return ResourceManager.GetString("TextCheckListMultirotorMotorCheck", resourceCulture);
            }
        }
        public static string TextCheckListRudder {
            get {
                return ResourceManager.GetString("TextCheckListRudder", resourceCulture);
            }
        }
        public static string TextChHighLevelLogicTrigger {
            get {
                return ResourceManager.GetString("TextChHighLevelLogicTrigger", resourceCulture);
            }
        }
        public static string TextChLowlevelLogicTrigger {
            get {
                return ResourceManager.GetString("TextChLowlevelLogicTrigger", resourceCulture);
            }
        }
        public static string TextChMax {
            get {
                return ResourceManager.GetString("TextChMax", resourceCulture);
            }
        }
        public static string TextChMin {
            get {
                return ResourceManager.GetString("TextChMin", resourceCulture);
            }
        }
        public static string TextChoke {
            get {
                return ResourceManager.GetString("TextChoke", resourceCulture);
            }
        }
        public static string TextChooseFlight {
            get {
                return ResourceManager.GetString("TextChooseFlight", resourceCulture);
            }
        }
        public static string TextChOpen {
            get {
                return ResourceManager.GetString("TextChOpen", resourceCulture);
            }
        }
        public static string TextChParachuteChannel {
            get {
                return ResourceManager.GetString("TextChParachuteChannel", resourceCulture);
            }
        }
        public static string TextChTrim {
            get {
                return ResourceManager.GetString("TextChTrim", resourceCulture);
            }
        }
        public static string TextChUseParachute {
            get {
                return ResourceManager.GetString("TextChUseParachute", resourceCulture);
            }
        }
        public static string TextChuteFinalHeight {
            get {
                return ResourceManager.GetString("TextChuteFinalHeight", resourceCulture);
            }
        }
        public static string TextChuteHeightControl {
            get {
                return ResourceManager.GetString("TextChuteHeightControl", resourceCulture);
            }
        }
        public static string TextChuteOffsetHeight {
            get {
                return ResourceManager.GetString("TextChuteOffsetHeight", resourceCulture);
            }
        }
        public static string TextChuteTargetHeight {
            get {
                return ResourceManager.GetString("TextChuteTargetHeight", resourceCulture);
            }
        }
        public static string TextCircle {
            get {
                return ResourceManager.GetString("TextCircle", resourceCulture);
            }
        }
        public static string TextCirclePoint {
            get {
                return ResourceManager.GetString("TextCirclePoint", resourceCulture);
            }
        }
        public static string TextCircleTo {
            get {
                return ResourceManager.GetString("TextCircleTo", resourceCulture);
            }
        }
        public static string TextClearAllKml {
            get {
                return ResourceManager.GetString("TextClearAllKml", resourceCulture);
            }
        }
        public static string TextClearAllPhotoMarkers {
            get {
                return ResourceManager.GetString("TextClearAllPhotoMarkers", resourceCulture);
            }
        }
        public static string TextClearAllSurveyArea {
            get {
                return ResourceManager.GetString("TextClearAllSurveyArea", resourceCulture);
            }
        }
        public static string TextClearGraph {
            get {
                return ResourceManager.GetString("TextClearGraph", resourceCulture);
            }
        }
        public static string TextClearSurveyHistory {
            get {
                return ResourceManager.GetString("TextClearSurveyHistory", resourceCulture);
            }
        }
        public static string TextClickConnectDrone {
            get {
                return ResourceManager.GetString("TextClickConnectDrone", resourceCulture);
            }
        }
        public static string TextClickPlaneLoc {
            get {
                return ResourceManager.GetString("TextClickPlaneLoc", resourceCulture);
            }
        }
    }
}
