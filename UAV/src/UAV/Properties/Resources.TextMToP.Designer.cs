#pragma warning disable 1591

namespace UAV.Properties {
    public partial class Resources {
        
        public static string TextMissionPreview3 {
            get {
                return ResourceManager.GetString("TextMissionPreview3", resourceCulture);
            }
        }

        public static string TextMissionPreview4 {
            get {
                return ResourceManager.GetString("TextMissionPreview4", resourceCulture);
            }
        }

        public static string TextMissionPreview5 {
            get {
                return ResourceManager.GetString("TextMissionPreview5", resourceCulture);
            }
        }

        public static string TextMissionPreview6 {
            get {
                return ResourceManager.GetString("TextMissionPreview6", resourceCulture);
            }
        }

        public static string TextMissionPreview7 {
            get {
                return ResourceManager.GetString("TextMissionPreview7", resourceCulture);
            }
        }

        public static string TextMissionTime {
            get {
                return ResourceManager.GetString("TextMissionTime", resourceCulture);
            }
        }

        public static string TextMOD {
            get {
                return ResourceManager.GetString("TextMOD", resourceCulture);
            }
        }

        public static string TextMode {
            get {
                return ResourceManager.GetString("TextMode", resourceCulture);
            }
        }

        public static string TextModify {
            get {
                return ResourceManager.GetString("TextModify", resourceCulture);
            }
        }

        public static string TextModifySetting {
            get {
                return ResourceManager.GetString("TextModifySetting", resourceCulture);
            }
        }

        public static string TextModSurveyAreaName {
            get {
                return ResourceManager.GetString("TextModSurveyAreaName", resourceCulture);
            }
        }

        public static string TextMoto_Test {
            get {
                return ResourceManager.GetString("TextMoto_Test", resourceCulture);
            }
        }

        public static string TextMotoTestErr {
            get {
                return ResourceManager.GetString("TextMotoTestErr", resourceCulture);
            }
        }

        public static string TextMotoTesting {
            get {
                return ResourceManager.GetString("TextMotoTesting", resourceCulture);
            }
        }

        public static string TextMount {
            get {
                return ResourceManager.GetString("TextMount", resourceCulture);
            }
        }

        public static string TextMountAuto {
            get {
                return ResourceManager.GetString("TextMountAuto", resourceCulture);
            }
        }

        public static string TextMountAxisOutput {
            get {
                return ResourceManager.GetString("TextMountAxisOutput", resourceCulture);
            }
        }

        public static string TextMountControltErr {
            get {
                return ResourceManager.GetString("TextMountControltErr", resourceCulture);
            }
        }

        public static string TextMountCurrentOutput {
            get {
                return ResourceManager.GetString("TextMountCurrentOutput", resourceCulture);
            }
        }

        public static string TextMountCustom {
            get {
                return ResourceManager.GetString("TextMountCustom", resourceCulture);
            }
        }

        public static string TextMountFunctionalConfiguration {
            get {
                return ResourceManager.GetString("TextMountFunctionalConfiguration", resourceCulture);
            }
        }

        public static string TextMountNormal {
            get {
                return ResourceManager.GetString("TextMountNormal", resourceCulture);
            }
        }

        public static string TextMountOutputMode {
            get {
                return ResourceManager.GetString("TextMountOutputMode", resourceCulture);
            }
        }

        public static string TextMountRebootTip {
            get {
                return ResourceManager.GetString("TextMountRebootTip", resourceCulture);
            }
        }

        public static string TextMountSetting {
            get {
                return ResourceManager.GetString("TextMountSetting", resourceCulture);
            }
        }

        public static string TextMountType {
            get {
                return ResourceManager.GetString("TextMountType", resourceCulture);
            }
        }

        public static string TextMountYawControl {
            get {
                return ResourceManager.GetString("TextMountYawControl", resourceCulture);
            }
        }

        public static string TextMultirotorAutoYawRate {
            get {
                return ResourceManager.GetString("TextMultirotorAutoYawRate", resourceCulture);
            }
        }

        public static string TextMultirotorMaximumPWM {
            get {
                return ResourceManager.GetString("TextMultirotorMaximumPWM", resourceCulture);
            }
        }

        public static string TextMultirotorMinimumPWM {
            get {
                return ResourceManager.GetString("TextMultirotorMinimumPWM", resourceCulture);
            }
        }

        public static string TextMultirotorProtection {
            get {
                return ResourceManager.GetString("TextMultirotorProtection", resourceCulture);
            }
        }

        public static string TextMultiRotorProtectionForStall {
            get {
                return ResourceManager.GetString("TextMultiRotorProtectionForStall", resourceCulture);
            }
        }

        public static string TextMultiRotorThrottle {
            get {
                return ResourceManager.GetString("TextMultiRotorThrottle", resourceCulture);
            }
        }

        public static string TextName {
            get {
                return ResourceManager.GetString("TextName", resourceCulture);
            }
        }

        public static string TextNameEmptyErr {
            get {
                return ResourceManager.GetString("TextNameEmptyErr", resourceCulture);
            }
        }

        public static string TextNameExist {
            get {
                return ResourceManager.GetString("TextNameExist", resourceCulture);
            }
        }

        public static string TextNameShouldNotNull {
            get {
                return ResourceManager.GetString("TextNameShouldNotNull", resourceCulture);
            }
        }

        public static string TextNAVControl {
            get {
                return ResourceManager.GetString("TextNAVControl", resourceCulture);
            }
        }

        public static string TextNavigationAltitudeErrorWarning {
            get {
                return ResourceManager.GetString("TextNavigationAltitudeErrorWarning", resourceCulture);
            }
        }

        public static string TextNavigationHorizontalErrorWarning {
            get {
                return ResourceManager.GetString("TextNavigationHorizontalErrorWarning", resourceCulture);
            }
        }

        public static string TextNetFrmVerFmt {
            get {
                return ResourceManager.GetString("TextNetFrmVerFmt", resourceCulture);
            }
        }

        public static string TextNeutral {
            get {
                return ResourceManager.GetString("TextNeutral", resourceCulture);
            }
        }

        public static string TextNeutralAngle {
            get {
                return ResourceManager.GetString("TextNeutralAngle", resourceCulture);
            }
        }

        public static string TextNewVerNum {
            get {
                return ResourceManager.GetString("TextNewVerNum", resourceCulture);
            }
        }

        public static string TextNewWaypoint {
            get {
                return ResourceManager.GetString("TextNewWaypoint", resourceCulture);
            }
        }

        public static string TextNewWaypointTip {
            get {
                return ResourceManager.GetString("TextNewWaypointTip", resourceCulture);
            }
        }

        public static string TextNextStep {
            get {
                return ResourceManager.GetString("TextNextStep", resourceCulture);
            }
        }

        public static string TextNo {
            get {
                return ResourceManager.GetString("TextNo", resourceCulture);
            }
        }

        public static string TextNoBaseFile {
            get {
                return ResourceManager.GetString("TextNoBaseFile", resourceCulture);
            }
        }

        public static string TextNoConfigurationParams {
            get {
                return ResourceManager.GetString("TextNoConfigurationParams", resourceCulture);
            }
        }

        public static string TextNoDataExport {
            get {
                return ResourceManager.GetString("TextNoDataExport", resourceCulture);
            }
        }

        public static string TextNoDiffData {
            get {
                return ResourceManager.GetString("TextNoDiffData", resourceCulture);
            }
        }

        public static string TextNoFirm {
            get {
                return ResourceManager.GetString("TextNoFirm", resourceCulture);
            }
        }

        public static string TextNofix {
            get {
                return ResourceManager.GetString("TextNofix", resourceCulture);
            }
        }

        public static string TextNoFlyZone {
            get {
                return ResourceManager.GetString("TextNoFlyZone", resourceCulture);
            }
        }

        public static string TextNoFmuId {
            get {
                return ResourceManager.GetString("TextNoFmuId", resourceCulture);
            }
        }

        public static string TextNoFmuPos {
            get {
                return ResourceManager.GetString("TextNoFmuPos", resourceCulture);
            }
        }

        public static string TextNoGcsFlightLog {
            get {
                return ResourceManager.GetString("TextNoGcsFlightLog", resourceCulture);
            }
        }

        public static string TextNoMissionOperationCancelled {
            get {
                return ResourceManager.GetString("TextNoMissionOperationCancelled", resourceCulture);
            }
        }

        public static string TextNone {
            get {
                return ResourceManager.GetString("TextNone", resourceCulture);
            }
        }

        public static string TextNoNeedFirm {
            get {
                return ResourceManager.GetString("TextNoNeedFirm", resourceCulture);
            }
        }

        public static string TextNoPPKProcessingApplication {
            get {
                return ResourceManager.GetString("TextNoPPKProcessingApplication", resourceCulture);
            }
        }

        public static string TextNoResults {
            get {
                return ResourceManager.GetString("TextNoResults", resourceCulture);
            }
        }

        public static string TextNormalFlyType {
            get {
                return ResourceManager.GetString("TextNormalFlyType", resourceCulture);
            }
        }

        public static string TextNoRovFile {
            get {
                return ResourceManager.GetString("TextNoRovFile", resourceCulture);
            }
        }

        public static string TextNoSim {
            get {
                return ResourceManager.GetString("TextNoSim", resourceCulture);
            }
        }

        public static string TextNotAutoMode {
            get {
                return ResourceManager.GetString("TextNotAutoMode", resourceCulture);
            }
        }

        public static string TextNotDectectProphet {
            get {
                return ResourceManager.GetString("TextNotDectectProphet", resourceCulture);
            }
        }

        public static string TextNotMvLandPoint {
            get {
                return ResourceManager.GetString("TextNotMvLandPoint", resourceCulture);
            }
        }

        public static string TextNoWaypoints {
            get {
                return ResourceManager.GetString("TextNoWaypoints", resourceCulture);
            }
        }

        public static string TextObtainFail {
            get {
                return ResourceManager.GetString("TextObtainFail", resourceCulture);
            }
        }

        public static string TextObtainning {
            get {
                return ResourceManager.GetString("TextObtainning", resourceCulture);
            }
        }

        public static string TextOilQuantity {
            get {
                return ResourceManager.GetString("TextOilQuantity", resourceCulture);
            }
        }

        public static string TextOK {
            get {
                return ResourceManager.GetString("TextOK", resourceCulture);
            }
        }

        public static string TextOn {
            get {
                return ResourceManager.GetString("TextOn", resourceCulture);
            }
        }

        public static string TextOnlyGPS {
            get {
                return ResourceManager.GetString("TextOnlyGPS", resourceCulture);
            }
        }

        public static string TextOnResumeMission {
            get {
                return ResourceManager.GetString("TextOnResumeMission", resourceCulture);
            }
        }

        public static string TextOpenCamera {
            get {
                return ResourceManager.GetString("TextOpenCamera", resourceCulture);
            }
        }

        public static string TextOpenKmlFail {
            get {
                return ResourceManager.GetString("TextOpenKmlFail", resourceCulture);
            }
        }

        public static string TextOpenLogError {
            get {
                return ResourceManager.GetString("TextOpenLogError", resourceCulture);
            }
        }

        public static string TextOpenParachute {
            get {
                return ResourceManager.GetString("TextOpenParachute", resourceCulture);
            }
        }

        public static string TextOpenProfessionalSettings {
            get {
                return ResourceManager.GetString("TextOpenProfessionalSettings", resourceCulture);
            }
        }

        public static string TextOpenRoute {
            get {
                return ResourceManager.GetString("TextOpenRoute", resourceCulture);
            }
        }

        public static string TextOpenRtkFail {
            get {
                return ResourceManager.GetString("TextOpenRtkFail", resourceCulture);
            }
        }

        public static string TextOperateInDisarmed {
            get {
                return ResourceManager.GetString("TextOperateInDisarmed", resourceCulture);
            }
        }

        public static string TextOperation {
            get {
                return ResourceManager.GetString("TextOperation", resourceCulture);
            }
        }

        public static string TextOpposite {
            get {
                return ResourceManager.GetString("TextOpposite", resourceCulture);
            }
        }

        public static string TextOprationCancel {
            get {
                return ResourceManager.GetString("TextOprationCancel", resourceCulture);
            }
        }

        public static string TextOpticalRestoring {
            get {
                return ResourceManager.GetString("TextOpticalRestoring", resourceCulture);
            }
        }

        public static string TextOptimizeRoute {
            get {
                return ResourceManager.GetString("TextOptimizeRoute", resourceCulture);
            }
        }

        public static string TextOptimizeStripAngleTips {
            get {
                return ResourceManager.GetString("TextOptimizeStripAngleTips", resourceCulture);
            }
        }

        public static string TextOptimizeStripDistanceTips {
            get {
                return ResourceManager.GetString("TextOptimizeStripDistanceTips", resourceCulture);
            }
        }

        public static string TextOther {
            get {
                return ResourceManager.GetString("TextOther", resourceCulture);
            }
        }

        public static string TextOthers {
            get {
                return ResourceManager.GetString("TextOthers", resourceCulture);
            }
        }

        public static string TextOutputMax {
            get {
                return ResourceManager.GetString("TextOutputMax", resourceCulture);
            }
        }

        public static string TextOutputMin {
            get {
                return ResourceManager.GetString("TextOutputMin", resourceCulture);
            }
        }

        public static string TextOutputPath {
            get {
                return ResourceManager.GetString("TextOutputPath", resourceCulture);
            }
        }

        public static string TextOutputTrim {
            get {
                return ResourceManager.GetString("TextOutputTrim", resourceCulture);
            }
        }

        public static string TextOverlap {
            get {
                return ResourceManager.GetString("TextOverlap", resourceCulture);
            }
        }

        public static string TextParachSwitCheck {
            get {
                return ResourceManager.GetString("TextParachSwitCheck", resourceCulture);
            }
        }

        public static string TextParachuteDistance {
            get {
                return ResourceManager.GetString("TextParachuteDistance", resourceCulture);
            }
        }

        public static string TextParachuteHeight {
            get {
                return ResourceManager.GetString("TextParachuteHeight", resourceCulture);
            }
        }

        public static string TextParachuteLanding {
            get {
                return ResourceManager.GetString("TextParachuteLanding", resourceCulture);
            }
        }

        public static string TextParachuteOpeningDescentAltitudePoint {
            get {
                return ResourceManager.GetString("TextParachuteOpeningDescentAltitudePoint", resourceCulture);
            }
        }

        public static string TextParachuteOpeningTip {
            get {
                return ResourceManager.GetString("TextParachuteOpeningTip", resourceCulture);
            }
        }

        public static string TextParachutePoint {
            get {
                return ResourceManager.GetString("TextParachutePoint", resourceCulture);
            }
        }

        public static string TextParamACE_LAND_ARSPD {
            get {
                return ResourceManager.GetString("TextParamACE_LAND_ARSPD", resourceCulture);
            }
        }

        public static string TextParamACE_MAX_GSPD_CM {
            get {
                return ResourceManager.GetString("TextParamACE_MAX_GSPD_CM", resourceCulture);
            }
        }

        public static string TextParamACE_Q_START_D {
            get {
                return ResourceManager.GetString("TextParamACE_Q_START_D", resourceCulture);
            }
        }

        public static string TextParamACE_TKFF_SCALE {
            get {
                return ResourceManager.GetString("TextParamACE_TKFF_SCALE", resourceCulture);
            }
        }

        public static string TextParamARSPD_FBW_MAX {
            get {
                return ResourceManager.GetString("TextParamARSPD_FBW_MAX", resourceCulture);
            }
        }

        public static string TextParamARSPD_FBW_MIN {
            get {
                return ResourceManager.GetString("TextParamARSPD_FBW_MIN", resourceCulture);
            }
        }

        public static string TextParamARSPD_RATIO {
            get {
                return ResourceManager.GetString("TextParamARSPD_RATIO", resourceCulture);
            }
        }

        public static string TextParamASSIST_SPEED {
            get {
                return ResourceManager.GetString("TextParamASSIST_SPEED", resourceCulture);
            }
        }

        public static string TextParamAttitudeControlSensitivity {
            get {
                return ResourceManager.GetString("TextParamAttitudeControlSensitivity", resourceCulture);
            }
        }

        public static string TextParameter {
            get {
                return ResourceManager.GetString("TextParameter", resourceCulture);
            }
        }

        public static string TextParamKFF_RDDRMIX {
            get {
                return ResourceManager.GetString("TextParamKFF_RDDRMIX", resourceCulture);
            }
        }

        public static string TextParamLIM_PITCH_MAX {
            get {
                return ResourceManager.GetString("TextParamLIM_PITCH_MAX", resourceCulture);
            }
        }

        public static string TextParamLIM_PITCH_MIN {
            get {
                return ResourceManager.GetString("TextParamLIM_PITCH_MIN", resourceCulture);
            }
        }

        public static string TextParamLIM_ROLL_CD {
            get {
                return ResourceManager.GetString("TextParamLIM_ROLL_CD", resourceCulture);
            }
        }

        public static string TextParamMIXING_GAIN {
            get {
                return ResourceManager.GetString("TextParamMIXING_GAIN", resourceCulture);
            }
        }

        public static string TextParamNAVVF_LEVEL_TIME {
            get {
                return ResourceManager.GetString("TextParamNAVVF_LEVEL_TIME", resourceCulture);
            }
        }

        public static string TextParamNAVVF_LOITER_ROLL {
            get {
                return ResourceManager.GetString("TextParamNAVVF_LOITER_ROLL", resourceCulture);
            }
        }

        public static string TextParamPitchControl {
            get {
                return ResourceManager.GetString("TextParamPitchControl", resourceCulture);
            }
        }

        public static string TextParamPITCHPID {
            get {
                return ResourceManager.GetString("TextParamPITCHPID", resourceCulture);
            }
        }

        public static string TextParamPTCH2SRV_D {
            get {
                return ResourceManager.GetString("TextParamPTCH2SRV_D", resourceCulture);
            }
        }

        public static string TextParamPTCH2SRV_I {
            get {
                return ResourceManager.GetString("TextParamPTCH2SRV_I", resourceCulture);
            }
        }

        public static string TextParamPTCH2SRV_P {
            get {
                return ResourceManager.GetString("TextParamPTCH2SRV_P", resourceCulture);
            }
        }

        public static string TextParamQ_AZ_P {
            get {
                return ResourceManager.GetString("TextParamQ_AZ_P", resourceCulture);
            }
        }

        public static string TextParamQ_LAND_TRIG_SEC {
            get {
                return ResourceManager.GetString("TextParamQ_LAND_TRIG_SEC", resourceCulture);
            }
        }

        public static string TextParamQ_TILT_MAX {
            get {
                return ResourceManager.GetString("TextParamQ_TILT_MAX", resourceCulture);
            }
        }

        public static string TextParamQ_TILT_RATE_DN {
            get {
                return ResourceManager.GetString("TextParamQ_TILT_RATE_DN", resourceCulture);
            }
        }

        public static string TextParamQ_TILT_RATE_UP {
            get {
                return ResourceManager.GetString("TextParamQ_TILT_RATE_UP", resourceCulture);
            }
        }

        public static string TextParamQ_VXY_P {
            get {
                return ResourceManager.GetString("TextParamQ_VXY_P", resourceCulture);
            }
        }

        public static string TextParamQ_WP_SPEED_UP {
            get {
                return ResourceManager.GetString("TextParamQ_WP_SPEED_UP", resourceCulture);
            }
        }

        public static string TextParamQLANDFINALALT {
            get {
                return ResourceManager.GetString("TextParamQLANDFINALALT", resourceCulture);
            }
        }

        public static string TextParamQLANDSPEED {
            get {
                return ResourceManager.GetString("TextParamQLANDSPEED", resourceCulture);
            }
        }

        public static string TextParamQMSPINARM {
            get {
                return ResourceManager.GetString("TextParamQMSPINARM", resourceCulture);
            }
        }

        public static string TextParamQMTHSTHOVER {
            get {
                return ResourceManager.GetString("TextParamQMTHSTHOVER", resourceCulture);
            }
        }

        public static string TextParamQWPSPEEDDN {
            get {
                return ResourceManager.GetString("TextParamQWPSPEEDDN", resourceCulture);
            }
        }

        public static string TextParamReset {
            get {
                return ResourceManager.GetString("TextParamReset", resourceCulture);
            }
        }

        public static string TextParamRLL2SRV_D {
            get {
                return ResourceManager.GetString("TextParamRLL2SRV_D", resourceCulture);
            }
        }

        public static string TextParamRLL2SRV_I {
            get {
                return ResourceManager.GetString("TextParamRLL2SRV_I", resourceCulture);
            }
        }

        public static string TextParamRLL2SRV_P {
            get {
                return ResourceManager.GetString("TextParamRLL2SRV_P", resourceCulture);
            }
        }

        public static string TextParamRollControl {
            get {
                return ResourceManager.GetString("TextParamRollControl", resourceCulture);
            }
        }

        public static string TextParamROLLPID {
            get {
                return ResourceManager.GetString("TextParamROLLPID", resourceCulture);
            }
        }

        public static string TextParamsViewsBasicParameters {
            get {
                return ResourceManager.GetString("TextParamsViewsBasicParameters", resourceCulture);
            }
        }

        public static string TextParamsViewsControlsParameter {
            get {
                return ResourceManager.GetString("TextParamsViewsControlsParameter", resourceCulture);
            }
        }

        public static string TextParamsViewsFixedwingParameters {
            get {
                return ResourceManager.GetString("TextParamsViewsFixedwingParameters", resourceCulture);
            }
        }

        public static string TextParamsViewsMixer {
            get {
                return ResourceManager.GetString("TextParamsViewsMixer", resourceCulture);
            }
        }

        public static string TextParamsViewsTilrotorParameters {
            get {
                return ResourceManager.GetString("TextParamsViewsTilrotorParameters", resourceCulture);
            }
        }

        public static string TextParamsViewsVTOLParameters {
            get {
                return ResourceManager.GetString("TextParamsViewsVTOLParameters", resourceCulture);
            }
        }

        public static string TextParamTECS_CLMB_MAX {
            get {
                return ResourceManager.GetString("TextParamTECS_CLMB_MAX", resourceCulture);
            }
        }

        public static string TextParamTECS_HGT_THR {
            get {
                return ResourceManager.GetString("TextParamTECS_HGT_THR", resourceCulture);
            }
        }

        public static string TextParamTECS_SINK_MAX {
            get {
                return ResourceManager.GetString("TextParamTECS_SINK_MAX", resourceCulture);
            }
        }

        public static string TextParamTECS_TIME_CONST {
            get {
                return ResourceManager.GetString("TextParamTECS_TIME_CONST", resourceCulture);
            }
        }

        public static string TextParamTHR_MAX {
            get {
                return ResourceManager.GetString("TextParamTHR_MAX", resourceCulture);
            }
        }

        public static string TextParamTRIM_ARSPD_CM {
            get {
                return ResourceManager.GetString("TextParamTRIM_ARSPD_CM", resourceCulture);
            }
        }

        public static string TextParamYAWPID {
            get {
                return ResourceManager.GetString("TextParamYAWPID", resourceCulture);
            }
        }

        public static string TextPartition {
            get {
                return ResourceManager.GetString("TextPartition", resourceCulture);
            }
        }

        public static string TextPause {
            get {
                return ResourceManager.GetString("TextPause", resourceCulture);
            }
        }

        public static string TextPhoto {
            get {
                return ResourceManager.GetString("TextPhoto", resourceCulture);
            }
        }

        public static string TextPhotoDirNoExist {
            get {
                return ResourceManager.GetString("TextPhotoDirNoExist", resourceCulture);
            }
        }

        public static string TextPhotoHotshoeFeedback {
            get {
                return ResourceManager.GetString("TextPhotoHotshoeFeedback", resourceCulture);
            }
        }

        public static string TextPhotoMAXRoll {
            get {
                return ResourceManager.GetString("TextPhotoMAXRoll", resourceCulture);
            }
        }

        public static string TextPhotoMAXRollRate {
            get {
                return ResourceManager.GetString("TextPhotoMAXRollRate", resourceCulture);
            }
        }

        public static string TextPhotoNormalFeedback {
            get {
                return ResourceManager.GetString("TextPhotoNormalFeedback", resourceCulture);
            }
        }

        public static string TextphotoSourceFolderNot {
            get {
                return ResourceManager.GetString("TextphotoSourceFolderNot", resourceCulture);
            }
        }

        public static string TextPhotoTag {
            get {
                return ResourceManager.GetString("TextPhotoTag", resourceCulture);
            }
        }

        public static string TextPhotoTestErr {
            get {
                return ResourceManager.GetString("TextPhotoTestErr", resourceCulture);
            }
        }

        public static string TextPitch {
            get {
                return ResourceManager.GetString("TextPitch", resourceCulture);
            }
        }

        public static string TextPlacehorizontally {
            get {
                return ResourceManager.GetString("TextPlacehorizontally", resourceCulture);
            }
        }

        public static string TextPlaceInfo {
            get {
                return ResourceManager.GetString("TextPlaceInfo", resourceCulture);
            }
        }

        public static string TextPlaneFlightLog {
            get {
                return ResourceManager.GetString("TextPlaneFlightLog", resourceCulture);
            }
        }

        public static string TextPlaneInstallCheck {
            get {
                return ResourceManager.GetString("TextPlaneInstallCheck", resourceCulture);
            }
        }

        public static string TextPlanePhotos {
            get {
                return ResourceManager.GetString("TextPlanePhotos", resourceCulture);
            }
        }

        public static string TextPlanFlights {
            get {
                return ResourceManager.GetString("TextPlanFlights", resourceCulture);
            }
        }

        public static string TextPlanTime {
            get {
                return ResourceManager.GetString("TextPlanTime", resourceCulture);
            }
        }

        public static string TextPlanTime2 {
            get {
                return ResourceManager.GetString("TextPlanTime2", resourceCulture);
            }
        }

        public static string TextPlay {
            get {
                return ResourceManager.GetString("TextPlay", resourceCulture);
            }
        }

        public static string TextPleaseConnectFirst {
            get {
                return ResourceManager.GetString("TextPleaseConnectFirst", resourceCulture);
            }
        }

        public static string TextPlsSelBaseFiles {
            get {
                return ResourceManager.GetString("TextPlsSelBaseFiles", resourceCulture);
            }
        }

        public static string TextPlsSelCorrArea {
            get {
                return ResourceManager.GetString("TextPlsSelCorrArea", resourceCulture);
            }
        }

        public static string TextPlsSelImgDir {
            get {
                return ResourceManager.GetString("TextPlsSelImgDir", resourceCulture);
            }
        }

        public static string TextPlsSelOutDir {
            get {
                return ResourceManager.GetString("TextPlsSelOutDir", resourceCulture);
            }
        }

        public static string TextPlsSelPhotoDir {
            get {
                return ResourceManager.GetString("TextPlsSelPhotoDir", resourceCulture);
            }
        }

        public static string TextPlsSelPort {
            get {
                return ResourceManager.GetString("TextPlsSelPort", resourceCulture);
            }
        }

        public static string TextPlsSelRoverFiles {
            get {
                return ResourceManager.GetString("TextPlsSelRoverFiles", resourceCulture);
            }
        }

        public static string TextPod {
            get {
                return ResourceManager.GetString("TextPod", resourceCulture);
            }
        }

        public static string TextPodLeftRightSignTip {
            get {
                return ResourceManager.GetString("TextPodLeftRightSignTip", resourceCulture);
            }
        }

        public static string TextPodOn {
            get {
                return ResourceManager.GetString("TextPodOn", resourceCulture);
            }
        }

        public static string TextPodSerialBaudRate {
            get {
                return ResourceManager.GetString("TextPodSerialBaudRate", resourceCulture);
            }
        }

        public static string TextPodType {
            get {
                return ResourceManager.GetString("TextPodType", resourceCulture);
            }
        }

        public static string TextPodUpDownSignTip {
            get {
                return ResourceManager.GetString("TextPodUpDownSignTip", resourceCulture);
            }
        }

        public static string TextPort {
            get {
                return ResourceManager.GetString("TextPort", resourceCulture);
            }
        }

        public static string TextPosDownload {
            get {
                return ResourceManager.GetString("TextPosDownload", resourceCulture);
            }
        }

        public static string TextPosErrMsg {
            get {
                return ResourceManager.GetString("TextPosErrMsg", resourceCulture);
            }
        }

        public static string TextPosExErr {
            get {
                return ResourceManager.GetString("TextPosExErr", resourceCulture);
            }
        }

        public static string TextPOSFmt1 {
            get {
                return ResourceManager.GetString("TextPOSFmt1", resourceCulture);
            }
        }

        public static string TextPOSFmt2 {
            get {
                return ResourceManager.GetString("TextPOSFmt2", resourceCulture);
            }
        }

        public static string TextPOSFormat {
            get {
                return ResourceManager.GetString("TextPOSFormat", resourceCulture);
            }
        }

        public static string TextPosFormat1 {
            get {
                return ResourceManager.GetString("TextPosFormat1", resourceCulture);
            }
        }

        public static string TextPosFormat2 {
            get {
                return ResourceManager.GetString("TextPosFormat2", resourceCulture);
            }
        }

        public static string TextPosFormat3 {
            get {
                return ResourceManager.GetString("TextPosFormat3", resourceCulture);
            }
        }

        public static string TextPosFormat4 {
            get {
                return ResourceManager.GetString("TextPosFormat4", resourceCulture);
            }
        }

        public static string TextPosFormat5 {
            get {
                return ResourceManager.GetString("TextPosFormat5", resourceCulture);
            }
        }

        public static string TextPosFormat6 {
            get {
                return ResourceManager.GetString("TextPosFormat6", resourceCulture);
            }
        }

        public static string TextPosFormat7 {
            get {
                return ResourceManager.GetString("TextPosFormat7", resourceCulture);
            }
        }

        public static string TextPosMarkNumDiff {
            get {
                return ResourceManager.GetString("TextPosMarkNumDiff", resourceCulture);
            }
        }

        public static string TextPOSMsg1 {
            get {
                return ResourceManager.GetString("TextPOSMsg1", resourceCulture);
            }
        }

        public static string TextPOSMsg2 {
            get {
                return ResourceManager.GetString("TextPOSMsg2", resourceCulture);
            }
        }

        public static string TextPOSOutputFormat {
            get {
                return ResourceManager.GetString("TextPOSOutputFormat", resourceCulture);
            }
        }

        public static string TextPosProgFmt {
            get {
                return ResourceManager.GetString("TextPosProgFmt", resourceCulture);
            }
        }

        public static string TextPosStatFmt {
            get {
                return ResourceManager.GetString("TextPosStatFmt", resourceCulture);
            }
        }

        public static string TextPostFail {
            get {
                return ResourceManager.GetString("TextPostFail", resourceCulture);
            }
        }

        public static string TextPosTriggerMethod {
            get {
                return ResourceManager.GetString("TextPosTriggerMethod", resourceCulture);
            }
        }

        public static string TextPPKComplete {
            get {
                return ResourceManager.GetString("TextPPKComplete", resourceCulture);
            }
        }

        public static string TextPPKComplete2 {
            get {
                return ResourceManager.GetString("TextPPKComplete2", resourceCulture);
            }
        }

        public static string TextPPKDistLarge {
            get {
                return ResourceManager.GetString("TextPPKDistLarge", resourceCulture);
            }
        }

        public static string TextPPKError {
            get {
                return ResourceManager.GetString("TextPPKError", resourceCulture);
            }
        }

        public static string TextPPKError2 {
            get {
                return ResourceManager.GetString("TextPPKError2", resourceCulture);
            }
        }

        public static string TextPPKError3 {
            get {
                return ResourceManager.GetString("TextPPKError3", resourceCulture);
            }
        }

        public static string TextPPKFail {
            get {
                return ResourceManager.GetString("TextPPKFail", resourceCulture);
            }
        }

        public static string TextPPKFailPOSFail {
            get {
                return ResourceManager.GetString("TextPPKFailPOSFail", resourceCulture);
            }
        }

        public static string TextPPKNoPosFile {
            get {
                return ResourceManager.GetString("TextPPKNoPosFile", resourceCulture);
            }
        }
    }
}

#pragma warning restore 1591
