/*
 * Plane geometry for circular flight paths: longitude is treated as x and latitude as y, both are
 * multiplied by LOCATION_SCALING_FACTOR (longitude also by longitude_scale) on the way in, and the
 * same factors are divided out of each result. calc_point_circlepoint finds where a line from a
 * point touches a circle. calc_entry_exit_point finds where a straight leg leaves one circle and
 * joins another. Both write their results through ref Location arguments. Radii are compared
 * directly with the scaled coordinate differences, so they must be in those same units.
 */
using System;
using WpfMap.Marker;

namespace WpfMap
{
    class Draw
    {
        static private double scale = 1.0f;

        static readonly double LOCATION_SCALING_FACTOR = 1.0;


        private static double last_lat;

        private static double constrain_double(double amt, double low, double high)
        {
            return ((amt) < (low) ? (low) : ((amt) > (high) ? (high) : (amt)));
        }


        /// <summary>
        /// Returns 1 for every location, so longitude and latitude differences are weighted
        /// equally.
        /// </summary>
        private static double longitude_scale(Location loc)
        {
            double ret = 1;

            return ret;
        }

        private static int get_bearing_cd(Location loc1, Location loc2)
        {
            double dLat = (loc2.lat - loc1.lat);

            double ofs_x = (loc2.lng - loc1.lng);
            // The latitude offset is truncated toward zero to a whole number before it reaches
            // atan2.
            int ofs_y = (int) ((dLat) / longitude_scale(loc2));
            

            // 5729.57795 is 100·180/π, giving hundredths of a degree with north at 0: due east
            // gives 9000, due north gives atan2(-1, 0) = -9000 and so 0, and due west gives 27000.
            int bearing = (int)(9000.0 + System.Math.Atan2(-ofs_y, ofs_x) * 5729.57795);
            if (bearing < 0) bearing += 36000;
            return bearing;
        }

        private static double sq(double v)
        {
            return (v*v);
        }

        private static double sq_double(double v)
        {
            return v * v;
        }


        private static double pythagorous2(double a, double b)
        {
            return System.Math.Sqrt(sq(a) + sq(b));
        }

        /// <summary>
        /// Straight-line distance in the scaled plane; with both factors at 1 the result is in
        /// degrees.
        /// </summary>
        private static double get_distance(Location loc1, Location loc2)
        {
            double dLat = (loc2.lat - loc1.lat);
            double dLon = (loc2.lng - loc1.lng) * longitude_scale(loc2);

            return pythagorous2(dLat, dLon) * LOCATION_SCALING_FACTOR;
        }


        public static void calc_point_circlepoint(Location locW/* 计算点的位置 */, Location locQ /* 圆心坐标 */, double locQ_r/* 圆半径 */, int dir/* 顺逆时针 */, ref Location circle_entry_wp_loc)
        {
            Location L0 = new Location(), L1 = new Location();
            L0.lat = locW.lat * LOCATION_SCALING_FACTOR;
            L0.lng = locW.lng * LOCATION_SCALING_FACTOR * longitude_scale(locW);
            L1.lat = locQ.lat * LOCATION_SCALING_FACTOR;
            L1.lng = locQ.lng * LOCATION_SCALING_FACTOR * longitude_scale(locQ);

            double L01sq = (L0.lat - L1.lat) * (L0.lat - L1.lat) + (L0.lng - L1.lng) * (L0.lng - L1.lng);
            double L01 = System.Math.Sqrt(L01sq);

            double L2a, LQX, LQY/* 圆切线向量 */, alpha;
            double L2xa, L2xb, L2ya, L2yb;


            // A point exactly on the circle falls through with alpha 90° and L2a 0, so locW itself
            // is written.
            if (L01 < locQ_r)
            {
                // the point is inside the circle, so there is no tangent
                // point; the point itself is returned.
                circle_entry_wp_loc.lat = L0.lat / LOCATION_SCALING_FACTOR;
                circle_entry_wp_loc.lng = L0.lng / LOCATION_SCALING_FACTOR / longitude_scale(locW);
                return;
            }


            // alpha is the angle at locW between the centre line and the tangent, and L2a is the
            // tangent length; with the centre 2 east of locW and radius 1, alpha is 30° and L2a ≈
            // 1.732.
            alpha = System.Math.Asin(locQ_r / L01);
            L2a = System.Math.Sqrt(L01sq - (locQ_r * locQ_r));

            /* +ve tangent vector = L01 rotated around center by alpha */
            LQX = (L1.lng - L0.lng) / L01;
            LQY = (L1.lat - L0.lat) / L01;

            // Here the unit vector toward the centre is rotated by +alpha: (1, 0) becomes (0.866,
            // 0.5), and times 1.732 that is 1.5 east and 0.866 north, exactly 1 from the centre.
            // Any dir of 0 or below mirrors this to the south.
            if (dir > 0)
            { // clockwise
                L2xa = LQX * System.Math.Cos(alpha) - LQY * System.Math.Sin(alpha);
                L2ya = LQX * System.Math.Sin(alpha) + LQY * System.Math.Cos(alpha);
                circle_entry_wp_loc.lat = ((L2ya * L2a) + L0.lat) / LOCATION_SCALING_FACTOR;
                circle_entry_wp_loc.lng = ((L2xa * L2a) + L0.lng) / LOCATION_SCALING_FACTOR / longitude_scale(locW);


            }
            else { // counter-clockwise 
                L2xb = LQX * System.Math.Cos(-alpha) - LQY * System.Math.Sin(-alpha);
                L2yb = LQX * System.Math.Sin(-alpha) + LQY * System.Math.Cos(-alpha);
                circle_entry_wp_loc.lat = ((L2yb * L2a) + L0.lat) / LOCATION_SCALING_FACTOR;
                circle_entry_wp_loc.lng = ((L2xb * L2a) + L0.lng) / LOCATION_SCALING_FACTOR / longitude_scale(locW);
            }
        }


        /// <summary>
        /// dirW and dirQ act as signs in the rotations, so ±1 is expected.
        /// </summary>
        public static void calc_entry_exit_point(Location locW, Location locQ,
            double locW_r/* 出入口处与降落点的距离 */, double locQ_r/* 圆形起降区域半径 */,
            int dirW/* 顺时针进入一个圆，逆时针转出另一个圆 +1 */, 
            int dirQ/* 逆时针进入一个圆 -1 */,
            ref Location  circle_exit_wp_loc, ref Location  circle_entry_wp_loc
            )
        {

            Location L0 = new Location(), L1 = new Location();// l需要整体延伸到一个尺度上，不然经纬度比列相同,EN比列不相同不能直接计算夹角
            L0.lat = locW.lat * LOCATION_SCALING_FACTOR;
            L0.lng = locW.lng * LOCATION_SCALING_FACTOR * longitude_scale(locW);
            L1.lat = locQ.lat * LOCATION_SCALING_FACTOR;
            L1.lng = locQ.lng * LOCATION_SCALING_FACTOR * longitude_scale(locQ);

            // Opposite directions take the inner tangent that crosses between the circles, and
            // equal ones take the outer tangent; the centres must be at least locW_r + locQ_r
            // apart, or |locQ_r − locW_r| apart, or Math.Asin returns NaN.
            if (dirW != dirQ)
            {
                // different direction

                //r1->point1
                double x1 = L1.lng - L0.lng;
                double y1 = L1.lat - L0.lat;
                // Inner tangents cross on the centre line and split it in the ratio locW_r :
                // locQ_r; (l1, l2) runs from locW to that crossing point, and jiaodu below has
                // sine locW_r / l.
                double l1 = locW_r / (locW_r + locQ_r) * x1;
                double l2 = locW_r / (locW_r + locQ_r) * y1;
                double l = locW_r / (locW_r + locQ_r) * System.Math.Sqrt((sq(y1) + sq(x1)));

                //r2->point2
                double x2 = L1.lng - L0.lng;
                double y2 = L1.lat - L0.lat;
                double l3 = locQ_r / (locW_r + locQ_r) * x2;
                double l4 = locQ_r / (locW_r + locQ_r) * y2;
                double l_ = locQ_r / (locW_r + locQ_r) * System.Math.Sqrt((sq(y2) + sq(x2)));

                double center_x = L0.lng + l1;
                double center_y = L0.lat + l2;
                double beta = locW_r / l;
                double jiaodu = System.Math.Asin(beta);

                // Each vector from the crossing point to a centre is rotated by jiaodu and
                // shortened by cos(jiaodu) to its tangent length. Example: centres (0,0) and
                // (4,0), radii 1, dirW 1, dirQ −1: jiaodu is 30°, the exit is (0.5, −0.866) and
                // the entry is (3.5, 0.866).
                double ex = (center_x + (-l1 * System.Math.Cos(dirW * jiaodu) - (-l2) * System.Math.Sin(dirW * jiaodu)) * System.Math.Cos(jiaodu)) / LOCATION_SCALING_FACTOR / longitude_scale(locW);
                double ey = (center_y + (-l1 * System.Math.Sin(dirW * jiaodu) + (-l2) * System.Math.Cos(dirW * jiaodu)) * System.Math.Cos(jiaodu)) / LOCATION_SCALING_FACTOR;

                double ex2 = (center_x + (l3 * System.Math.Cos(-dirQ * jiaodu) - (l4) * System.Math.Sin(-dirQ * jiaodu)) * System.Math.Cos(jiaodu)) / LOCATION_SCALING_FACTOR / longitude_scale(locQ);
                double ey2 = (center_y + (l3 * System.Math.Sin(-dirQ * jiaodu) + (l4) * System.Math.Cos(-dirQ * jiaodu)) * System.Math.Cos(jiaodu)) / LOCATION_SCALING_FACTOR;

                circle_exit_wp_loc.lng = ex;
                circle_exit_wp_loc.lat = ey;
                circle_entry_wp_loc.lng = ex2;
                circle_entry_wp_loc.lat = ey2;
            }
            else
            {
                // same direction
                double x = L1.lng - L0.lng;
                double y = L1.lat - L0.lat;

                double l_ = System.Math.Sqrt((sq(y) + sq(x)));

                // alpha turns the centre line onto the radius that meets the outer tangent: 90°
                // for equal radii.
                double alpha = System.Math.PI / 2 + System.Math.Asin((locQ_r - locW_r) / l_);

                // Both points use the same rotation, so their radii are parallel: centres (0,0)
                // and (4,0), radii 1, dir 1 rotate (4,0) to (0,−4), which scaled by 1/4 gives exit
                // (0,−1) and entry (4,−1).
                circle_exit_wp_loc.lat = (L0.lat + (x * System.Math.Sin(-dirW * alpha) + y * System.Math.Cos(-dirW * alpha)) * locW_r / l_) / LOCATION_SCALING_FACTOR;
                circle_exit_wp_loc.lng = (L0.lng + (x * System.Math.Cos(-dirW * alpha) - y * System.Math.Sin(-dirW * alpha)) * locW_r / l_) / LOCATION_SCALING_FACTOR / longitude_scale(locW);
                circle_entry_wp_loc.lng = (L1.lng + (x * System.Math.Cos(-dirQ * alpha) - y * System.Math.Sin(-dirQ * alpha)) * locQ_r / l_) / LOCATION_SCALING_FACTOR / longitude_scale(locQ);
                circle_entry_wp_loc.lat = (L1.lat + (x * System.Math.Sin(-dirQ * alpha) + y * System.Math.Cos(-dirQ * alpha)) * locQ_r / l_) / LOCATION_SCALING_FACTOR;

            }
        }
    }
}
