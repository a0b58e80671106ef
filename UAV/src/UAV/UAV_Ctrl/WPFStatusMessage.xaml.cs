/*
 * Turns the live vehicle state on CStaticApp.comPort.MAV.cs into the two status-bar labels of a
 * WPF user control. Outside code sets the mission line list through SetLineList and then calls
 * updateDataView repeatedly. Each call picks one text by connection state, flight mode, armed
 * flag, the next waypoint number and bits of navWPCurrentStatus, and also updates the shared
 * resume point on CStaticApp.cdapp. Mode names from the vehicle pass through Txt_mode, which keeps
 * the half of a '|'-separated name that matches the UI culture. resetStateMessages returns both
 * labels to the disconnected state.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Shapes;
using ModelsM;

namespace UAV.UAV_Ctrl
{
    public partial class WPFStatusMessage : UserControl
    {
        private static readonly log4net.ILog log = log4net.LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// Write-only entry point for the mission line list. It must be set before updateDataView
        /// reaches the auto-mode branches, because those branches read LineList.Count to decide
        /// whether a waypoint number is a mission point.
        /// </summary>
        public ObservableCollection<ModelsM.Line> SetLineList
        {
            set { LineList = value; }
        }
        ObservableCollection<ModelsM.Line> LineList;
        String txt_mode = "";
        /// <summary>
        /// Last raw mode string given to the Txt_mode setter, kept so that an unchanged value skips
        /// the culture split.
        /// </summary>
        string origin_mode_text = "";
        /// <summary>
        /// Display form of the current flight mode name; read back after assignment in
        /// updateDataView.
        /// </summary>
        public string Txt_mode
        {

            get { 
                return txt_mode;
            }
            set {
                // Work is done only when the raw value differs from the previous raw value, so
                // repeated identical assignments on every refresh keep the cached txt_mode.
                if (origin_mode_text != value)
                {
                    origin_mode_text = value;
                    // A mode name may carry two variants as "first|second": any culture other than
                    // en-US keeps the part before the bar, en-US keeps the part after it. A value
                    // without a bar is used unchanged in both cases.
                    if (UAV.Properties.Resources.Culture.Name != "en-US")
                    {
                        if (value.Contains('|'))
                        {
                            txt_mode = value.Split('|')[0];
                        }
                        else
                        {
                            txt_mode = value;
                        }
                    }
                    else
                    {
                        if (value.Contains('|'))
                        {
                            txt_mode = value.Split('|')[1];
                        }
                        else
                        {
                            txt_mode = value;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// InitializeComponent builds the XAML elements, including lblStatusMessage1 and
        /// lblSafeStatusMessage, which later methods write to.
        /// </summary>
        public WPFStatusMessage()
        {
            this.InitializeComponent();
        }
        /// <summary>
        /// 实时更新页面状态
        /// </summary> 
        public void updateDataView()
        {
            { 
                {
                    // The resume point is recalculated only on a live connection, not in log-read
                    // mode. Mission waypoints are numbered from 4 upward, so with 10 mission
                    // waypoints the accepted range is 4 to 13; targets outside it leave
                    // resume_point unchanged.
                    if(CStaticApp.IsConnected)
                    {
                        CStaticApp.cdapp.updatePassState(CStaticApp.comPort.MAV.cs.nextWP);
                        int WPTarget = CStaticApp.comPort.MAV.cs.nextWP;
                        // When bit 8 of navWPCurrentStatus is set, the target waypoint itself
                        // becomes the resume point. Otherwise the one before it does, for example
                        // target 7 gives resume point 6.
                        if ((CStaticApp.comPort.MAV.cs.navWPCurrentStatus & 8) == 8
                            && WPTarget <= CStaticApp.cdapp.Map.Mission.wayPointList.Count + 3 && WPTarget >= 4)
                        {
                            CStaticApp.cdapp.resume_point = WPTarget;
                        }
                        else if (WPTarget <= CStaticApp.cdapp.Map.Mission.wayPointList.Count + 3 && WPTarget >= 4)
                        {
                            CStaticApp.cdapp.resume_point = WPTarget - 1;
                        }
                    }
                    
                    
                
                // The text is built both for a live link and for log playback, since both fill the
                // same MAV.cs state.
                if (CStaticApp.IsConnected || CStaticApp.comPort.logreadmode)
                {
                    if (CStaticApp.comPort.MAV.cs.modeNum == (int)KnownPlaneMode.auto_mode)
                    {
                        if (CStaticApp.comPort.MAV.cs.armed)
                        {
                            int WPTarget = CStaticApp.comPort.MAV.cs.nextWP;
                            // Bit 2 clear selects the texts for heading toward the target, most of
                            // them with a distance. Bit 2 set selects the texts for being at the
                            // target, several of them with an altitude.
                            if (((CStaticApp.comPort.MAV.cs.navWPCurrentStatus & 2) != 2))
                            {
                                if (WPTarget == (int)KnownWpNumber.wp_home)
                                {
                                    lblStatusMessage1.Text = "已解锁，未开始执行任务|自动模式";
                                }
                                else if (WPTarget == (int)KnownWpNumber.wp_takeoff)
                                {
                                    // Altitude is alt plus alt_error, rounded to whole metres by
                                    // adding 0.5 and truncating. For example 99.6 + 0.2 = 99.8,
                                    // plus 0.5 = 100.3, shown as 100m. This rounds correctly only
                                    // for non-negative sums.
                                    lblStatusMessage1.Text = UAV.Properties.Resources.TextTakingoff + "("
                                                               + (int)(CStaticApp.comPort.MAV.cs.alt + CStaticApp.comPort.MAV.cs.alt_error + 0.5)
                                                               + "m)";
                                }
                                else if (WPTarget == (int)KnownWpNumber.wp_takeoff_direction)
                                {
                                    // wp_dist times 0.001 is turned into kilometres with two
                                    // decimals. For example 1234 becomes "1.23km".
                                    lblStatusMessage1.Text = UAV.Properties.Resources.TextToTakeoffPoit + "，"
                                        + UAV.Properties.Resources.TextDistance + " "
                                        + (CStaticApp.comPort.MAV.cs.wp_dist * 0.001).ToString("0.00") + "km";
                                }
                                else if (WPTarget == (int)KnownWpNumber.wp_landing)
                                {
                                    lblStatusMessage1.Text = UAV.Properties.Resources.TextLineLand + "，"
                                        + UAV.Properties.Resources.TextDistance + " "
                                        + (CStaticApp.comPort.MAV.cs.wp_dist * 0.001).ToString("0.00") + "km";
                                    // With vertical_landing set, the landing text with distance is
                                    // replaced entirely by TextInLanding.
                                    if (CStaticApp.comPort.MAV.cs.vertical_landing)
                                    {
                                        lblStatusMessage1.Text = UAV.Properties.Resources.TextInLanding;
                                    }
                                }
                                else if (WPTarget == (int)KnownWpNumber.wp_landing_center)
                                {
                                    lblStatusMessage1.Text = UAV.Properties.Resources.TextToLandCirclePoint + "，"
                                        + UAV.Properties.Resources.TextDistance + " "
                                        + (CStaticApp.comPort.MAV.cs.wp_dist * 0.001).ToString("0.00") + "km";
                                }
                                else if (WPTarget == (int)KnownWpNumber.wp_pos_hold)
                                {
                                    lblStatusMessage1.Text = UAV.Properties.Resources.TextLoitering;
                                }
                                else if (WPTarget == (int)KnownWpNumber.wp_continue_mission)
                                {
                                    lblStatusMessage1.Text = UAV.Properties.Resources.TextOnResumeMission;
                                }
                                else if (WPTarget == (int)KnownWpNumber.wp_mission_pos)
                                {
                                    lblStatusMessage1.Text = UAV.Properties.Resources.TextFlyingTranwp;
                                }
                                else if (CStaticApp.comPort.MAV.cs.lineCircling)
                                {
                                    // Checked only after every special waypoint number has failed
                                    // to match. The shown number is WPTarget - 3, so target 4 is
                                    // displayed as point 1.
                                    lblStatusMessage1.Text = UAV.Properties.Resources.TextInWaypoint + ":"
                                                               + (WPTarget - 3).ToString() + UAV.Properties.Resources.TextCircle;
                                }
                                else if (WPTarget >= 4 && WPTarget <= LineList.Count + 3)
                                {
                                    // Mission points here are bounded by LineList.Count, while the
                                    // resume-point logic above uses the map's wayPointList.Count.
                                    // A target that matches no branch leaves the previous text in
                                    // place.
                                    lblStatusMessage1.Text = UAV.Properties.Resources.TextToMissionPoint
                                        + (WPTarget - 3).ToString() + "，"
                                        + UAV.Properties.Resources.TextDistance + " "
                                        + (CStaticApp.comPort.MAV.cs.wp_dist * 0.001).ToString("0.00") + "km";
                                }
                            }
                            else
                            {
                                // At-target texts. Loiter, resume and transit points carry their
                                // own altitude suffix, so they are left out of the suffix check
                                // below and never receive it twice.
                                if (WPTarget == (int)KnownWpNumber.wp_landing_center)
                                {
                                    lblStatusMessage1.Text = UAV.Properties.Resources.TextAtLandCirclePoint + "("
                                        + UAV.Properties.Resources.TextCircleTo
                                        + (int)(CStaticApp.comPort.MAV.cs.alt + CStaticApp.comPort.MAV.cs.alt_error + 0.5)
                                        + "m)";
                                }
                                else if (WPTarget == (int)KnownWpNumber.wp_pos_hold)
                                {
                                    lblStatusMessage1.Text = UAV.Properties.Resources.TextLoitering + "("
                                         + UAV.Properties.Resources.TextCircleTo
                                          + (int)(CStaticApp.comPort.MAV.cs.alt + CStaticApp.comPort.MAV.cs.alt_error + 0.5)
                                        + "m)";
                                } else if (WPTarget == (int)KnownWpNumber.wp_continue_mission)
                                {
                                    lblStatusMessage1.Text = UAV.Properties.Resources.TextOnResumeMission +"("
                                         + UAV.Properties.Resources.TextCircleTo
                                          + (int)(CStaticApp.comPort.MAV.cs.alt + CStaticApp.comPort.MAV.cs.alt_error + 0.5)
                                        + "m)";
                                } else if (WPTarget == (int)KnownWpNumber.wp_mission_pos)
                                {
                                    lblStatusMessage1.Text = UAV.Properties.Resources.TextInTranwp + "("
                                        + UAV.Properties.Resources.TextCircleTo
                                        + (int)(CStaticApp.comPort.MAV.cs.alt + CStaticApp.comPort.MAV.cs.alt_error + 0.5)
                                        + "m)";
                                }
                                else if (WPTarget == (int)KnownWpNumber.wp_home)
                                {
                                    lblStatusMessage1.Text = "已解锁，未开始执行任务|自动模式";
                                }
                                else if (WPTarget == (int)KnownWpNumber.wp_takeoff_direction)
                                {
                                    lblStatusMessage1.Text = UAV.Properties.Resources.TextAtTakeoffPoint;
                                }
                                else if (WPTarget == (int)KnownWpNumber.wp_landing)
                                {
                                    lblStatusMessage1.Text = UAV.Properties.Resources.TextLineLand;
                                    if (CStaticApp.comPort.MAV.cs.vertical_landing)
                                    {
                                        lblStatusMessage1.Text = UAV.Properties.Resources.TextInLanding;
                                    }
                                }
                                else if (CStaticApp.comPort.MAV.cs.lineCircling)
                                {
                                    lblStatusMessage1.Text = UAV.Properties.Resources.TextInWaypoint + ":"
                                                               + (WPTarget - 3).ToString() + UAV.Properties.Resources.TextCircle;
                                }
                                else if (WPTarget >= 4 && WPTarget <= LineList.Count + 3)
                                {
                                    lblStatusMessage1.Text = UAV.Properties.Resources.TextAtMissinPoint
                                        + (WPTarget - 3).ToString();
                                }
                                // Bit 4 of navWPCurrentStatus appends the "(TextCircleTo N m)"
                                // altitude suffix, but only to the texts for the takeoff-direction
                                // point, home and mission points. The suffix is added to whatever
                                // text the branches above have just set.
                                if (((CStaticApp.comPort.MAV.cs.navWPCurrentStatus & 4) == 4)
                                     && (WPTarget == (int)KnownWpNumber.wp_takeoff_direction || WPTarget == (int)KnownWpNumber.wp_home || (WPTarget >= 4 && WPTarget <= LineList.Count + 3)))
                                {
                                    lblStatusMessage1.Text = lblStatusMessage1.Text + "("
                                        + UAV.Properties.Resources.TextCircleTo
                                        + (int)(CStaticApp.comPort.MAV.cs.alt + CStaticApp.comPort.MAV.cs.alt_error + 0.5)
                                        + "m)";
                                }
                            }
                        }
                        else
                        {
                            // In auto mode but disarmed, the label shows only the ready-to-arm
                            // text, whatever the waypoint state.
                            lblStatusMessage1.Text = UAV.Properties.Resources.TextDisarmReadyArm;
                        }
                    }
                    else if ((CStaticApp.comPort.MAV.cs.modeNum == 16))
                    {
                        // Mode number 16 is tested by literal value and shows the initializing
                        // text, with no armed or disarmed part.
                        lblStatusMessage1.Text = UAV.Properties.Resources.TextInitializing;
                    }
                    else if (CStaticApp.comPort.MAV.cs.modeNum == (int)KnownPlaneMode.qland)
                    {
                        if (CStaticApp.comPort.MAV.cs.armed)
                        {
                            // The land mode joins its name and the armed state with '|', the same
                            // separator form used by the two-part mode strings.
                            lblStatusMessage1.Text = UAV.Properties.Resources.TextSpotLand + "|" + UAV.Properties.Resources.TextArmedStatus;
                        }
                        else
                        {
                            lblStatusMessage1.Text = UAV.Properties.Resources.TextSpotLand + "|" + UAV.Properties.Resources.TextDisrmedStatus;
                        }
                    }
                    else
                    {
                        // All other modes take their name from the vehicle's mode string, reduced
                        // to one culture variant by the Txt_mode setter before the armed state is
                        // appended.
                        Txt_mode = CStaticApp.comPort.MAV.cs.mode;
                        if (CStaticApp.comPort.MAV.cs.armed)
                        {
                            lblStatusMessage1.Text = Txt_mode + "|" + UAV.Properties.Resources.TextArmedStatus;
                        }
                        else
                        {
                            lblStatusMessage1.Text = Txt_mode + "|" + UAV.Properties.Resources.TextDisrmedStatus;
                        }
                    }
                }
                else
                {
                    // With no connection and no log playback, only the disconnected text is shown.
                    lblStatusMessage1.Text = UAV.Properties.Resources.TextDisconnected;

                }
                // The safety label is handled only once a connection has finished connecting, or
                // during log playback. Otherwise it is emptied on every call.
                if ((CStaticApp.IsConnected && !CStaticApp.cdapp.OnConnecting) || CStaticApp.comPort.logreadmode)
                {
                    if (CStaticApp.comPort.MAV.cs.isNewMessageHigh)
                    {
                        lblSafeStatusMessage.Text = "";
                        // Clearing the flag after emptying the label means the label is emptied
                        // once for each new high-priority message, not on every refresh.
                        CStaticApp.comPort.MAV.cs.isNewMessageHigh = false;
                    }
                }
                else
                {
                    lblSafeStatusMessage.Text = "";
                }

                }

            }
        }

        /// <summary>
        /// 重置地面站状态栏文字信息
        /// </summary>
        public void resetStateMessages()
        {
            // Resets only the two labels. The cached mode text and the resume point keep their
            // values.
            lblStatusMessage1.Text = UAV.Properties.Resources.TextDisconnected;
            lblSafeStatusMessage.Text = "";
        }
    }
}
