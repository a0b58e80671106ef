namespace UAV.Properties {
    public partial class Resources {
        
        public static string TextWPFUploadingError {
            get {
                return ResourceManager.GetString("TextWPFUploadingError", resourceCulture);
            }
        }
        
        public static string TextWPs {
            get {
                return ResourceManager.GetString("TextWPs", resourceCulture);
            }
        }
        
        public static string TextWriteConfiguratioFile {
            get {
                return ResourceManager.GetString("TextWriteConfiguratioFile", resourceCulture);
            }
        }
        
        public static string TextWritingParameters {
            get {
                return ResourceManager.GetString("TextWritingParameters", resourceCulture);
            }
        }
        
        public static string TextWrongParameter {
            get {
                return ResourceManager.GetString("TextWrongParameter", resourceCulture);
            }
        }
        
        public static string TextWrongValue {
            get {
                return ResourceManager.GetString("TextWrongValue", resourceCulture);
            }
        }
        
        public static string TextYaw {
            get {
                return ResourceManager.GetString("TextYaw", resourceCulture);
            }
        }
        
        public static string TextYawAutoControl {
            get {
                return ResourceManager.GetString("TextYawAutoControl", resourceCulture);
            }
        }
        
        public static string TextYawControl {
            get {
                return ResourceManager.GetString("TextYawControl", resourceCulture);
            }
        }
        
        public static string TextYes {
            get {
                return ResourceManager.GetString("TextYes", resourceCulture);
            }
        }
        
        public static string TextZoom {
            get {
                return ResourceManager.GetString("TextZoom", resourceCulture);
            }
        }
        
        public static string TextZoomTo {
            get {
                return ResourceManager.GetString("TextZoomTo", resourceCulture);
            }
        }
        
        public static string TexVibration_z_high {
            get {
                return ResourceManager.GetString("TexVibration_z_high", resourceCulture);
            }
        }
        
        public static global::System.Drawing.Bitmap title_bg {
            get {
                object obj = ResourceManager.GetObject("title_bg", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }
        
        public static global::System.Drawing.Bitmap title_bg_1_ {
            get {
                object obj = ResourceManager.GetObject("title_bg(1)", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }
        
        public static global::System.Drawing.Bitmap title_left_icon {
            get {
                object obj = ResourceManager.GetObject("title_left_icon", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }
        
        public static global::System.Drawing.Bitmap title_right_icon {
            get {
                object obj = ResourceManager.GetObject("title_right_icon", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }
        
        public static global::System.Drawing.Bitmap title_right_icon_active {
            get {
                object obj = ResourceManager.GetObject("title_right_icon_active", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }
        
        public static global::System.Drawing.Bitmap trace_plane {
            get {
                object obj = ResourceManager.GetObject("trace_plane", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }
        
        public static global::System.Drawing.Bitmap trace_plane_small {
            get {
                object obj = ResourceManager.GetObject("trace_plane_small", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }
        
        public static global::System.Drawing.Bitmap trace_plane_small_white {
            get {
                object obj = ResourceManager.GetObject("trace_plane_small_white", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }
        
        public static global::System.Drawing.Bitmap trace_plane_white {
            get {
                object obj = ResourceManager.GetObject("trace_plane_white", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }
        
        public static global::System.Drawing.Bitmap tri {
            get {
                object obj = ResourceManager.GetObject("tri", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }
        
        public static global::System.Drawing.Bitmap UAV_logo {
            get {
                object obj = ResourceManager.GetObject("UAV_logo", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }
        
        public static global::System.Drawing.Bitmap UAV_panel16_BackgroundImage {
            get {
                object obj = ResourceManager.GetObject("UAV_panel16_BackgroundImage", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }
        
        public static global::System.Drawing.Bitmap UAV_panel2_BackgroundImage {
            get {
                object obj = ResourceManager.GetObject("UAV_panel2_BackgroundImage", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }
        
        public static global::System.Drawing.Bitmap UAV_panel6_BackgroundImage {
            get {
                object obj = ResourceManager.GetObject("UAV_panel6_BackgroundImage", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }
        
        public static global::System.Drawing.Bitmap UAV_pictureBox19_ClickImage {
            get {
                object obj = ResourceManager.GetObject("UAV_pictureBox19_ClickImage", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }
        
        public static global::System.Drawing.Bitmap UAV_pictureBox19_HoverImage {
            get {
                object obj = ResourceManager.GetObject("UAV_pictureBox19_HoverImage", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }
        
        public static global::System.Drawing.Bitmap UAV_pictureBox19_Image {
            get {
                object obj = ResourceManager.GetObject("UAV_pictureBox19_Image", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }
        
        public static global::System.Drawing.Bitmap UAV_pictureBox19_NormalImage {
            get {
                object obj = ResourceManager.GetObject("UAV_pictureBox19_NormalImage", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }
        
        public static global::System.Drawing.Bitmap UAV_pictureBox20_ClickImage {
            get {
                object obj = ResourceManager.GetObject("UAV_pictureBox20_ClickImage", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }
        
        public static global::System.Drawing.Bitmap UAV_pictureBox20_HoverImage {
            get {
                object obj = ResourceManager.GetObject("UAV_pictureBox20_HoverImage", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }
        
        public static global::System.Drawing.Bitmap UAV_pictureBox20_Image {
            get {
                object obj = ResourceManager.GetObject("UAV_pictureBox20_Image", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }
        
        public static global::System.Drawing.Bitmap UAV_pictureBox20_NormalImage {
            get {
                object obj = ResourceManager.GetObject("UAV_pictureBox20_NormalImage", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }
        
        public static global::System.Drawing.Bitmap UAV_pictureBox21_ClickImage {
            get {
                object obj = ResourceManager.GetObject("UAV_pictureBox21_ClickImage", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }
        
        public static global::System.Drawing.Bitmap UAV_pictureBox21_HoverImage {
            get {
                object obj = ResourceManager.GetObject("UAV_pictureBox21_HoverImage", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }
        
        public static global::System.Drawing.Bitmap UAV_pictureBox21_Image {
            get {
                object obj = ResourceManager.GetObject("UAV_pictureBox21_Image", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }
        
        public static global::System.Drawing.Bitmap UAV_pictureBox21_NormalImage {
            get {
                object obj = ResourceManager.GetObject("UAV_pictureBox21_NormalImage", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }
        
        public static global::System.Drawing.Bitmap UAV_pictureBox4_Image {
            get {
                object obj = ResourceManager.GetObject("UAV_pictureBox4_Image", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }
        
        public static global::System.Drawing.Bitmap UAV_pictureBox5_Image {
            get {
                object obj = ResourceManager.GetObject("UAV_pictureBox5_Image", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }
        
        public static global::System.Drawing.Bitmap UAVlogo {
            get {
                object obj = ResourceManager.GetObject("UAVlogo", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }
        
        public static global::System.Drawing.Bitmap UAVlogodark {
            get {
                object obj = ResourceManager.GetObject("UAVlogodark", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }
        
        public static global::System.Drawing.Bitmap up {
            get {
                object obj = ResourceManager.GetObject("up", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }
        
        public static global::System.Drawing.Bitmap up_arrow {
            get {
                object obj = ResourceManager.GetObject("up_arrow", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }
        
        public static global::System.Drawing.Bitmap up1 {
            get {
                object obj = ResourceManager.GetObject("up1", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }
        
        public static global::System.Drawing.Bitmap up2 {
            get {
                object obj = ResourceManager.GetObject("up2", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }
        
        public static global::System.Drawing.Bitmap WAYPOINT {
            get {
                object obj = ResourceManager.GetObject("WAYPOINT", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }
        
        public static global::System.Drawing.Bitmap WAYPOINT_hover {
            get {
                object obj = ResourceManager.GetObject("WAYPOINT_hover", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }
        
        public static global::System.Drawing.Bitmap wizardicon {
            get {
                object obj = ResourceManager.GetObject("wizardicon", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }
        
        public static global::System.Drawing.Bitmap wizardicon1 {
            get {
                object obj = ResourceManager.GetObject("wizardicon1", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }
        
        public static global::System.Drawing.Bitmap x8 {
            get {
                object obj = ResourceManager.GetObject("x8", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }
        
        public static global::System.Drawing.Bitmap y6a {
            get {
                object obj = ResourceManager.GetObject("y6a", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }
        
        public static global::System.Drawing.Bitmap y6b {
            get {
                object obj = ResourceManager.GetObject("y6b", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }
        
        public static global::System.Drawing.Bitmap ZOOM_IN {
            get {
                object obj = ResourceManager.GetObject("ZOOM_IN", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }
        
        public static global::System.Drawing.Bitmap ZOOM_IN_hover {
            get {
                object obj = ResourceManager.GetObject("ZOOM_IN_hover", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }
        
        public static global::System.Drawing.Bitmap zoom_in_large {
            get {
                object obj = ResourceManager.GetObject("zoom_in_large", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }
        
        public static global::System.Drawing.Bitmap zoom_in_large_white {
            get {
                object obj = ResourceManager.GetObject("zoom_in_large_white", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }
        
        public static global::System.Drawing.Bitmap zoom_in_small {
            get {
                object obj = ResourceManager.GetObject("zoom_in_small", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }
        
        public static global::System.Drawing.Bitmap zoom_in_small_white {
            get {
                object obj = ResourceManager.GetObject("zoom_in_small_white", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }
        
        public static global::System.Drawing.Bitmap ZOOM_OUT {
            get {
                object obj = ResourceManager.GetObject("ZOOM_OUT", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }
        
        public static global::System.Drawing.Bitmap ZOOM_OUT_hover {
            get {
                object obj = ResourceManager.GetObject("ZOOM_OUT_hover", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }
        
        public static global::System.Drawing.Bitmap zoom_out_large {
            get {
                object obj = ResourceManager.GetObject("zoom_out_large", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }
        
        public static global::System.Drawing.Bitmap zoom_out_large_white {
            get {
                object obj = ResourceManager.GetObject("zoom_out_large_white", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }
        
        public static global::System.Drawing.Bitmap zoom_out_small {
            get {
                object obj = ResourceManager.GetObject("zoom_out_small", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }
        
        public static global::System.Drawing.Bitmap zoom_out_small_white {
            get {
                object obj = ResourceManager.GetObject("zoom_out_small_white", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }
        
        public static global::System.Drawing.Bitmap 下拉选项_上 {
            get {
                object obj = ResourceManager.GetObject("下拉选项-上", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }
        
        public static global::System.Drawing.Bitmap 下拉选项_下 {
            get {
                object obj = ResourceManager.GetObject("下拉选项-下", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }
    }
}
