/*
 * Builds the arrays of ParamsView records that lay out parameters, each record pairing a Page, Tab
 * and Group with its ParamData entries. DEVELOPER derives the layout from the parameter names the
 * current connection holds in CStaticApp.comPort.MAV.param, making one page per name prefix. Plane
 * returns a fixed, hand-written layout whose labels come from Properties.Resources or inline
 * literals, with extra VTOL sections when vtol is true. Neither member keeps state between calls:
 * each call rebuilds its collections and returns a fresh array, whose entry order is the order in
 * which entries were added.
 */
using System;
using System.Collections.Generic;

namespace UAV.UAV_Ctrl {
    /// <summary>
    /// Holds only static members, so nothing is created before use; DEVELOPER dereferences
    /// CStaticApp.comPort, so it depends on that connection object existing when it is read.
    /// </summary>
    public class ParamsViews {

        /// <summary>
        /// 开发者参数(列出所有参数)
        /// </summary>
        public static ParamsView[] DEVELOPER {
            // Recomputed on every read from the live parameter table, so two reads can differ if
            // parameters were loaded in between. Each held name is filed exactly once, because
            // dictionary keys are unique and each key goes into one list.
            get {
                // Maps a page name to the parameters filed under it; pages are later emitted in
                // this dictionary's enumeration order, and no sorting is applied to pages or to
                // the names inside them.
                Dictionary<string, List<ParamData>> param = new Dictionary<string, List<ParamData>>();

                // Only the names are read here, not the values, and ParamData receives each name
                // whole rather than the split parts.
                foreach(string name in CStaticApp.comPort.MAV.param.Keys) {
                    // Splitting at most once cuts only at the first underscore: "RLL2SRV_P" gives
                    // ["RLL2SRV", "P"], while "Q_A_RAT_RLL_P" gives ["Q", "A_RAT_RLL_P"], so every
                    // Q_ parameter shares page "Q". A leading underscore, as in "_X", gives an
                    // empty page name.
                    string[] cache = name.Split(new char[] { '_' }, 2);

                    if(cache == null || cache.Length == 0) {
                        continue;
                    }

                    // A name with no underscore cannot supply a prefix, so all such names are
                    // collected under one fixed fallback page key, whose list is created on first
                    // use.
                    if(cache.Length == 1) {
                        if(!param.ContainsKey("未分组")) {
                            param["未分组"] = new List<ParamData>();
                        }
                        param["未分组"].Add(new ParamData(name));
                        continue;
                    }

                    // With a split limit of two the result has one or two parts, so every name
                    // reaches one of these two branches; the part after the prefix is not used.
                    if(cache.Length == 2) {
                        if(!param.ContainsKey(cache[0])) {
                            param[cache[0]] = new List<ParamData>();
                        }
                        param[cache[0]].Add(new ParamData(name));
                    }
                }

                List<ParamsView> viewsCache = new List<ParamsView>();

                // Each page becomes a single ParamsView with empty Tab and Group, so the developer
                // layout has no tabs or groups below page level; item order within a page follows
                // the order names were read from the table.
                foreach(var item in param) {
                    viewsCache.Add(new ParamsView {
                        Page = item.Key,
                        Tab = "",
                        Group = "",
                        Item = item.Value.ToArray(),
                    });
                }

                // With no parameters held, the loops add nothing and this returns an empty array
                // rather than null.
                return viewsCache.ToArray();
            }
        }

        /// <summary>
        /// 固定翼飞机用
        /// </summary>
        /// <param name="vtol"></param>
        /// <returns></returns>
        public static ParamsView[] Plane(bool vtol) {
            // The layout is fixed: the names listed here are not checked against what the
            // connection actually holds. Sections are appended in this order: fixed-wing pages,
            // VTOL pages when vtol is true, advanced fixed-wing views, then the advanced VTOL view
            // when vtol is true.
            List<ParamsView> list = new List<ParamsView>();

            #region 固定翼飞机
            // 基本参数
            list.AddRange(new ParamsView[] {
                new ParamsView {
                    // Views sharing this Page and a Tab are told apart by Group; the controls tab,
                    // for example, is split into mixer, pitch, roll, yaw and navigation groups,
                    // while an empty Group is used where a tab has one list. Labels mix resource
                    // strings, inline literals that do not change with the resource culture, and,
                    // for MIN_GNDSPD_CM, a resource string with a unit suffix appended.
                    Page = Properties.Resources.TextParamsViewsFixedwingParameters,
                    Tab = Properties.Resources.TextParamsViewsBasicParameters,
                    Group = "",
                    Item = new ParamData[] {
                        new ParamData("TRIM_ARSPD_CM", Properties.Resources.TextParamTRIM_ARSPD_CM),
                        new ParamData("TECS_LAND_ARSPD", Properties.Resources.TextParamACE_LAND_ARSPD),
                        new ParamData("ARSPD_FBW_MAX", Properties.Resources.TextParamARSPD_FBW_MAX),
                        new ParamData("ARSPD_FBW_MIN", Properties.Resources.TextParamARSPD_FBW_MIN),
                        new ParamData("ARSPD_RATIO", Properties.Resources.TextParamARSPD_RATIO),
                        new ParamData("ACE_MAX_GSPD_CM", Properties.Resources.TextParamACE_MAX_GSPD_CM),
                        new ParamData("MIN_GNDSPD_CM", Properties.Resources.TextMinimumGroundspeed + "(cm/s)"),
                        new ParamData("LIM_PITCH_MAX", Properties.Resources.TextParamLIM_PITCH_MAX),
                        new ParamData("LIM_PITCH_MIN", Properties.Resources.TextParamLIM_PITCH_MIN),
                        new ParamData("LIM_ROLL_CD", Properties.Resources.TextParamLIM_ROLL_CD),
                        new ParamData("TECS_CLMB_MAX", Properties.Resources.TextParamTECS_CLMB_MAX),
                        new ParamData("TECS_SINK_MAX", Properties.Resources.TextParamTECS_SINK_MAX),
                        new ParamData("THR_MAX", Properties.Resources.TextParamTHR_MAX),
                        new ParamData("THR_SLEWRATE", "油门柔和(范围:0-100)"),
                        new ParamData("TECS_TIME_CONST", Properties.Resources.TextParamTECS_TIME_CONST),
                        new ParamData("TECS_HGT_THR", Properties.Resources.TextParamTECS_HGT_THR),
                        new ParamData("NAVVF_LTIME", Properties.Resources.TextParamNAVVF_LEVEL_TIME),
                        new ParamData("NAVVF_LROLL", Properties.Resources.TextParamNAVVF_LOITER_ROLL),
                    }
                },

                // 控制参数
                new ParamsView {
                    Page = Properties.Resources.TextParamsViewsFixedwingParameters,
                    Tab = Properties.Resources.TextParamsViewsControlsParameter,
                    Group = Properties.Resources.TextParamsViewsMixer,
                    Item = new ParamData[]{
                        new ParamData("KFF_RDDRMIX", Properties.Resources.TextParamKFF_RDDRMIX),
                        new ParamData("MIXING_GAIN", Properties.Resources.TextParamMIXING_GAIN),
                    }
                },
                new ParamsView {
                    Page = Properties.Resources.TextParamsViewsFixedwingParameters,
                    Tab = Properties.Resources.TextParamsViewsControlsParameter,
                    Group = Properties.Resources.TextParamPitchControl,
                    Item = new ParamData[] {
                        new ParamData("PTCH2SRV_P", Properties.Resources.TextParamPTCH2SRV_P),
                        new ParamData("PTCH2SRV_I", Properties.Resources.TextParamPTCH2SRV_I),
                        new ParamData("PTCH2SRV_D", Properties.Resources.TextParamPTCH2SRV_D),
                    }
                },
                new ParamsView {
                    Page = Properties.Resources.TextParamsViewsFixedwingParameters,
                    Tab = Properties.Resources.TextParamsViewsControlsParameter,
                    Group = Properties.Resources.TextParamRollControl,
                    Item = new ParamData[] {
                        new ParamData("RLL2SRV_P", Properties.Resources.TextParamRLL2SRV_P),
                        new ParamData("RLL2SRV_I", Properties.Resources.TextParamRLL2SRV_I),
                        new ParamData("RLL2SRV_D", Properties.Resources.TextParamRLL2SRV_D),
                        new ParamData("RLL2SRV_RMAX", "最大横滚速度(度/秒)"),
                    }
                },
                new ParamsView {
                    Page = Properties.Resources.TextParamsViewsFixedwingParameters,
                    Tab = Properties.Resources.TextParamsViewsControlsParameter,
                    Group = Properties.Resources.TextYawControl,
                    Item = new ParamData[] {
                        new ParamData("YAW2SRV_DAMP", Properties.Resources.TextYawAutoControl),
                    }
                },
                new ParamsView {
                    Page = Properties.Resources.TextParamsViewsFixedwingParameters,
                    Tab = Properties.Resources.TextParamsViewsControlsParameter,
                    Group = Properties.Resources.TextNAVControl,
                    Item = new ParamData[] {
                        new ParamData("NAVVF_HEADGAINS", Properties.Resources.TextRouteControlGain),
                        new ParamData("NAVVF_LINE_TAU", Properties.Resources.TextRouteDeviationThreshold),
                        new ParamData("NAVVF_XTRACK_I", Properties.Resources.TextIntegralofcourseerror),
                    }
                },

                // 对地攻击
                new ParamsView {
                    Page = Properties.Resources.TextParamsViewsFixedwingParameters,
                    Tab = Properties.Resources.TextGroundAttack,
                    Group = "",
                    Item = new ParamData[] {
                        new ParamData("TECS_GACT_THR", "固定油门值(-1为自动油门，0-100为对地攻击的固定油门值)"),
                        new ParamData("SECRET_GACK_ALT", "对地攻击相对地面高度(m)"),
                        new ParamData("TECS_GACK_FPTCH", "对地攻击俯仰前馈比例"),
                    }
                },
            });
            #endregion

            #region 垂直起降
            // Only when vtol is true does the VTOL page get added, with basic, tilt-rotor and
            // controls tabs; with vtol false these entries are absent from the array entirely.
            if(vtol) {
                // 旋翼参数
                list.AddRange(new ParamsView[] {
                    new ParamsView {
                        // Further down, the three per-axis rate groups label their items only "P",
                        // "I", "D" and a filter frequency, so the axis is given solely by each
                        // group's name.
                        Page = Properties.Resources.TextParamsViewsVTOLParameters,
                        Tab = Properties.Resources.TextParamsViewsBasicParameters,
                        Group = "",
                        Item = new ParamData[] {
                            new ParamData("Q_M_SPIN_ARM", Properties.Resources.TextParamQMSPINARM),
                            new ParamData("Q_M_SPIN_MIN", Properties.Resources.TextMinimumThrottle),
                            new ParamData("Q_M_SPIN_MAX", Properties.Resources.TextMaximumThrottle),
                            new ParamData("Q_THR_MIN_PWM", Properties.Resources.TextMultirotorMinimumPWM),
                            new ParamData("Q_THR_MAX_PWM", Properties.Resources.TextMultirotorMaximumPWM),
                            new ParamData("Q_A_SLEW_YAW", Properties.Resources.TextMultirotorAutoYawRate),
                            new ParamData("Q_M_THST_HOVER", Properties.Resources.TextParamQMTHSTHOVER),
                            new ParamData("Q_WP_SPEED_DN", Properties.Resources.TextParamQWPSPEEDDN),
                            new ParamData("Q_LAND_FINAL_ALT", Properties.Resources.TextParamQLANDFINALALT),
                            new ParamData("Q_LAND_SPEED", Properties.Resources.TextParamQLANDSPEED),
                            new ParamData("ACE_Q_START_D", Properties.Resources.TextParamACE_Q_START_D),
                            new ParamData("Q_WP_SPEED_UP", Properties.Resources.TextParamQ_WP_SPEED_UP),
                            new ParamData("Q_AZ_P", Properties.Resources.TextParamQ_AZ_P),
                            new ParamData("Q_VXY_P", Properties.Resources.TextParamQ_VXY_P),
                            new ParamData("Q_LAND_TRIG_SEC", Properties.Resources.TextParamQ_LAND_TRIG_SEC),
                            new ParamData("Q_ASSIST_SPEED", Properties.Resources.TextParamASSIST_SPEED),
                            new ParamData("Q_TRANS_TIMEOUT", "多旋翼转固定翼超时阈值(毫秒)"),
                        }
                    },

                    // 倾转旋翼
                    new ParamsView {
                        Page = Properties.Resources.TextParamsViewsVTOLParameters,
                        Tab = Properties.Resources.TextParamsViewsTilrotorParameters,
                        Group = "",
                        Item = new ParamData[] {
                            new ParamData("Q_TILT_MAX", Properties.Resources.TextParamQ_TILT_MAX),
                            new ParamData("Q_TILT_RATE_DN", Properties.Resources.TextParamQ_TILT_RATE_DN),
                            new ParamData("Q_TILT_RATE_UP", Properties.Resources.TextParamQ_TILT_RATE_UP),
                        }
                    },

                    // 控制参数
                    new ParamsView {
                        Page = Properties.Resources.TextParamsViewsVTOLParameters,
                        Tab = Properties.Resources.TextParamsViewsControlsParameter,
                        Group = Properties.Resources.TextParamAttitudeControlSensitivity,
                        Item = new ParamData[] {
                            new ParamData("Q_A_ANG_RLL_P", Properties.Resources.TextRoll),
                            new ParamData("Q_A_ANG_PIT_P", Properties.Resources.TextPitch),
                            new ParamData("Q_A_ANG_YAW_P", Properties.Resources.TextYaw),
                        }
                    },

                    // PID
                    new ParamsView {
                        Page = Properties.Resources.TextParamsViewsVTOLParameters,
                        Tab = Properties.Resources.TextParamsViewsControlsParameter,
                        Group = Properties.Resources.TextParamROLLPID,
                        Item = new ParamData[] {
                            new ParamData("Q_A_RAT_RLL_P", "P"),
                            new ParamData("Q_A_RAT_RLL_I", "I"),
                            new ParamData("Q_A_RAT_RLL_D", "D"),
                            new ParamData("Q_A_RAT_RLL_FILT", Properties.Resources.TextFilterFrequency),
                        }
                    },
                    new ParamsView {
                        Page = Properties.Resources.TextParamsViewsVTOLParameters,
                        Tab = Properties.Resources.TextParamsViewsControlsParameter,
                        Group = Properties.Resources.TextParamPITCHPID,
                        Item = new ParamData[] {
                            new ParamData("Q_A_RAT_PIT_P", "P"),
                            new ParamData("Q_A_RAT_PIT_I", "I"),
                            new ParamData("Q_A_RAT_PIT_D", "D"),
                            new ParamData("Q_A_RAT_PIT_FILT", Properties.Resources.TextFilterFrequency),
                        }
                    },
                    new ParamsView {
                        Page = Properties.Resources.TextParamsViewsVTOLParameters,
                        Tab = Properties.Resources.TextParamsViewsControlsParameter,
                        Group = Properties.Resources.TextParamYAWPID,
                        Item = new ParamData[] {
                            new ParamData("Q_A_RAT_YAW_P", "P"),
                            new ParamData("Q_A_RAT_YAW_I", "I"),
                            new ParamData("Q_A_RAT_YAW_D", "D"),
                            new ParamData("Q_A_RAT_YAW_FILT", Properties.Resources.TextFilterFrequency),
                        }
                    },
                });
            }
            #endregion

            #region 固定翼飞机高级参数
            // Added whatever the value of vtol; unlike the sections above, this page's name and
            // most of its tab, group and item labels are inline literals rather than resource
            // strings.
            list.AddRange(new ParamsView[] {
                new ParamsView {
                    Page = "高级参数",
                    Tab = Properties.Resources.TextParamsViewsControlsParameter,
                    Group = "方向",
                    Item = new ParamData[] {
                        new ParamData("YAW2SRV_IMAX", "积分限制"),
                        new ParamData("YAW2SRV_INT", "侧滑控制积分"),
                        new ParamData("YAW2SRV_RLL", "方向协调控制增益"),
                        new ParamData("YAW2SRV_SLIP", "侧滑控制增益"),
                    }
                },
                new ParamsView {
                    Page = "高级参数",
                    Tab = Properties.Resources.TextParamsViewsControlsParameter,
                    Group = "总能量",
                    Item = new ParamData[] {
                        new ParamData("TECS_INTEG_GAIN", "总能量积分"),
                        new ParamData("TECS_PTCH_DAMP", "总能量俯仰阻尼"),
                    }
                },

                new ParamsView {
                    Page = "高级参数",
                    Tab = "导航",
                    Group = "",
                    Item = new ParamData[] {
                        new ParamData("NAVVF_FAR_DIST", "盘旋偏距阈值(距半径之外的距离)"),
                        new ParamData("NAVVF_TRY_AGLE", "航线切入角度(弧度)"),
                    }
                },
                new ParamsView {
                    Page = "高级参数",
                    Tab = "起飞",
                    Group = "",
                    Item = new ParamData[] {
                        new ParamData("TKOFF_THR_MINACC", "起飞油门最小加速度"),
                        new ParamData("ACE_TKFF_SCALE", Properties.Resources.TextParamACE_TKFF_SCALE),
                    }
                },
                new ParamsView {
                    Page = "高级参数",
                    Tab = "地形",
                    Group = "",
                    Item = new ParamData[] {
                        new ParamData("TERRAIN_FOLLOW", "地形跟随(0:关闭,1:开启)"),
                        new ParamData("TERRAIN_ENABLE", "地形数据库(0:关闭,1:开启)"),
                    }
                },
            });

            // Checked a second time, after the fixed-wing advanced views, so the VTOL advanced
            // view comes last in the returned array.
            if(vtol) {
                // 垂直起降
                list.AddRange(new ParamsView[] {
                    new ParamsView {
                        // This Page literal repeats the one used by the fixed-wing advanced views;
                        // the two must stay identical for these views to carry the same page name.
                        Page = "高级参数",
                        Tab = "垂直起降",
                        Group = "",
                        Item = new ParamData[] {
                            new ParamData("Q_LOW_HOLD_SEC", "降落下降阶段油门锁定油门最低值保持时间(秒)"),
                            new ParamData("Q_ALT_VAR_HOLD", "降落下降阶段油门锁定高度变换小于阈值保持时间(秒)"),
                            new ParamData("Q_M_THST_EXPO", "动力曲线(范围:0-1)"),
                            new ParamData("Q_VFWD_GAIN", "固定翼助推"),
                            new ParamData("Q_WVANE_GAIN", "自动抗风对头"),
                            new ParamData("Q_WP_LOIT_SPEED", "多旋翼最大速度"),
                            new ParamData("Q_LAND_ICE_CUT", "第二阶段自动熄火"),
                        }
                    },
                });
            }
            #endregion

            // A new array is built on each call, so a caller may modify the result without
            // affecting later calls.
            return list.ToArray();
        }
    }
}
