/*
 * Keeps a list of named map markers in memory, loads it from and saves it to a text file in the
 * startup folder, and shows on the WPF map only the markers inside the current view.
 * ReadPlaceMarkerFromFile must run first: after loading, it starts a background thread that polls
 * about once a second. On each pass the thread reads the map corners on the UI thread. When the
 * updated flag is set, it compares the in-view markers with those already drawn and queues
 * additions and removals, which a dispatcher callback then applies. The worker and that callback
 * share the queues and the on-map list under locker. Add, remove and change calls only edit the
 * master list, so the map catches up on a later pass once UpdateForce or UpdateCenterPoint sets
 * updated.
 */
using GMap.NET;

using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;

namespace UAV
{
    class PlaceMarkerManager
    {
        /// <summary>
        /// Despite the .bin extension, the file holds plain text lines of the form name|lat|lng, as
        /// written by SavePlaceMarkerToFile.
        /// </summary>
        static string PlaceMarkerFilePath = Application.StartupPath + Path.DirectorySeparatorChar + "PlaceMarkers.bin";
        /// <summary>
        /// Master list of every marker, in file order and then in the order added; saving reads it,
        /// and view filtering reads it on each refresh pass.
        /// </summary>
        static List<PlaceMarkerData> PlaceMarkers = new List<PlaceMarkerData>();
        /// <summary>
        /// Markers drawn on the map right now, each holding its map marker object; only the
        /// dispatcher callback adds to or removes from this list.
        /// </summary>
        static List<WpfMap.PlaceMarkerInfo> PlaceMarkerOnMap = new List<WpfMap.PlaceMarkerInfo>();

        static PointLatLng currentcenter = new PointLatLng();

        /// <summary>
        /// Guards the work queues and PlaceMarkerOnMap between the polling thread and the UI-thread
        /// callback it queues.
        /// </summary>
        static Object locker = new object();
        static Thread thread;

        static List<PlaceMarkerData> LastPlaceMarker = new List<PlaceMarkerData>();
        /// <summary>
        /// Markers inside the view as of the latest refresh pass; cleared and rebuilt on every pass
        /// where updated was set.
        /// </summary>
        static List<PlaceMarkerData> CurrentPlaceMarker = new List<PlaceMarkerData>();
        /// <summary>
        /// Work queues filled by the polling thread and emptied and cleared by the UI callback once
        /// it has applied them.
        /// </summary>
        static List<PlaceMarkerData> PlaceMarkerReadyForAdded = new List<PlaceMarkerData>();
        static List<WpfMap.PlaceMarkerInfo> PlaceMarkerReadyForRemoved = new List<WpfMap.PlaceMarkerInfo>();

        /// <summary>
        /// Starts true so the first pass of the polling loop fills the map without any caller
        /// asking for it.
        /// </summary>
        static bool updated = true;
        /// <summary>
        /// Set true when the polling loop starts; the loop runs only while this stays true.
        /// </summary>
        static bool run = false;

        /// <summary>
        /// Appends to PlaceMarkers without checking for duplicates, so each extra call repeats the
        /// entries and also starts another polling thread. An exception thrown while reading is
        /// swallowed, and the thread is then not started.
        /// </summary>
        public static void ReadPlaceMarkerFromFile()
        {
            try
            {
                if (File.Exists(PlaceMarkerFilePath))
                {
                    using (StreamReader sr = new StreamReader(PlaceMarkerFilePath))
                    {
                        while (!sr.EndOfStream)
                        {
                            string line = sr.ReadLine();

                            if (!string.IsNullOrWhiteSpace(line))
                            {
                                // For example, "Home|30.5|114.3" splits into three parts and is
                                // kept. A name containing '|' or an empty name gives a count other
                                // than three, and the line is skipped.
                                string[] ls = line.Split(new char[] { '|' }, StringSplitOptions.RemoveEmptyEntries);

                                if (ls.Length == 3)
                                {
                                    try
                                    {
                                        string name = ls[0];
                                        double lat = 0;
                                        // Lines whose numbers fail to parse are skipped. Parsing
                                        // uses the current culture, as the string.Format in
                                        // SavePlaceMarkerToFile does.
                                        if (!double.TryParse(ls[1], out lat))
                                            continue;
                                        double lng = 0;
                                        if (!double.TryParse(ls[2], out lng))
                                            continue;
                                        PlaceMarkerData pmd = new PlaceMarkerData(name, new PointLatLng(lat, lng));
                                        PlaceMarkers.Add(pmd);
                                    }
                                    catch (Exception)
                                    {

                                    }
                                }
                            }
                        }
                    }
                }

                // The thread runs the endless UpdatePlaceMarker loop, and it is started even when
                // no marker file exists.
                thread = new Thread(UpdatePlaceMarker);
                thread.SetApartmentState(ApartmentState.STA);
                thread.Start();
            }
            catch (Exception)
            {

            }
        }

        /// <summary>
        /// Overwrites the whole file from PlaceMarkers. Unlike the reader, it lets IO exceptions
        /// reach the caller.
        /// </summary>
        public static void SavePlaceMarkerToFile()
        {
            using (StreamWriter sw = new StreamWriter(PlaceMarkerFilePath))
            {
                foreach (PlaceMarkerData pmd in PlaceMarkers)
                {
                    sw.WriteLine(string.Format("{0}|{1}|{2}", pmd.Name, pmd.Location.Lat, pmd.Location.Lng));
                }
            }
        }

        /// <summary>
        /// Adds only to the master list; the marker appears on the map after a pass with updated
        /// set, for example after UpdateForce.
        /// </summary>
        public static void AddPlaceMarker(string name, PointLatLng pll)
        {
            PlaceMarkerData pmd = new PlaceMarkerData(name, pll);
            PlaceMarkers.Add(pmd);
        }

        /// <summary>
        /// A marker matches on name and exact coordinate equality, and only the first match is
        /// removed; its map marker is taken off by the next refresh pass.
        /// </summary>
        public static void RemovePlaceMarker(WpfMap.PlaceMarkerInfo pmi)
        {
            int index = PlaceMarkers.FindIndex(x => x.Name == pmi.Name && x.Location.Lat == pmi.Location.Lat && x.Location.Lng == pmi.Location.Lng);
            if (index >= 0)
                PlaceMarkers.RemoveAt(index);
        }

        /// <summary>
        /// Finds the old entry by name and exact coordinates and overwrites its fields in place. If
        /// nothing matches, nothing changes.
        /// </summary>
        internal static void ChangePlaceMarker(PlaceMarkerData olddata, PlaceMarkerData newdata)
        {
            int index = PlaceMarkers.FindIndex(x => x.Name == olddata.Name && x.Location.Lat == olddata.Location.Lat && x.Location.Lng == olddata.Location.Lng);
            if (index >= 0)
            {
                PlaceMarkers[index].Name = newdata.Name;
                PlaceMarkers[index].Location = newdata.Location;
            }
        }

        public static void UpdateCenterPoint(PointLatLng center)
        {
            // Only raises the flag; currentcenter is not assigned here, so the next polling pass
            // decides what gets redrawn.
            if (currentcenter != center) updated = true;
        }

        public static void UpdateForce()
        {
            updated = true;
        }

        /// <summary>
        /// Each pass reads the view corners and rebuilds the queues only if updated is set, then
        /// sleeps one second whether or not anything changed.
        /// </summary>
        public static void UpdatePlaceMarker()
        {
            run = true;

            while (run)
            {
                try
                {
                    // If the map is null or has zero size, both corners keep their default value,
                    // so the range test below then admits only points lying exactly at that single
                    // coordinate.
                    PointLatLng bottomLeft = new PointLatLng();
                    PointLatLng topRight = new PointLatLng();

                    // The map is read on the UI thread, outside the lock, because the dispatcher
                    // callback below takes the same lock.
                    CStaticApp.cdapp.WinWPF.Dispatcher.Invoke(new MethodInvoker(() =>
                    {
                        if (CStaticApp.cdapp.Map != null && CStaticApp.cdapp.Map.ActualWidth > 0 && CStaticApp.cdapp.Map.ActualHeight > 0)
                        {
                            // Local y = ActualHeight is the bottom edge, so "bottomLeft" holds
                            // the south-west corner and "topRight" the north-east corner. The
                            // range test below relies on this.
                            bottomLeft = CStaticApp.cdapp.Map.mapControlBase.FromLocalToLatLng(0, (int)CStaticApp.cdapp.Map.ActualHeight);
                            topRight = CStaticApp.cdapp.Map.mapControlBase.FromLocalToLatLng((int)CStaticApp.cdapp.Map.ActualWidth, 0);
                        }
                    }), Array.Empty<object>());

                    lock (locker)
                    {
                        DateTime now = DateTime.Now;

                        // The flag is cleared before the rebuild, so a request that arrives during
                        // this pass is still seen on the next one.
                        if (updated)
                        {
                            updated = false;

                            CurrentPlaceMarker.Clear();
                            foreach (PlaceMarkerData pmd in PlaceMarkers)
                            {
                                // Inclusive box test. For example, with corners (30, 114) and (31,
                                // 115), a marker at (30.5, 114.2) is kept and one at (31.2, 114.5)
                                // is not.
                                if (pmd.Location.Lat >= bottomLeft.Lat && pmd.Location.Lat <= topRight.Lat
                                    && pmd.Location.Lng >= bottomLeft.Lng && pmd.Location.Lng <= topRight.Lng)
                                    CurrentPlaceMarker.Add(pmd);
                            }

                            foreach (PlaceMarkerData item in CurrentPlaceMarker)
                            {
                                // Identity is name plus exact coordinates, so a renamed or moved
                                // marker is handled as one removal and one addition.
                                int index = PlaceMarkerOnMap.FindIndex(x => x.Name == item.Name && x.Location.Lat == item.Location.Lat && x.Location.Lng == item.Location.Lng);
                                if (index < 0) PlaceMarkerReadyForAdded.Add(item);
                            }

                            // Any drawn marker that is no longer in view, or no longer matches a
                            // master entry, is queued for removal.
                            foreach (WpfMap.PlaceMarkerInfo item in PlaceMarkerOnMap)
                            {
                                int index = CurrentPlaceMarker.FindIndex(x => x.Name == item.Name && x.Location.Lat == item.Location.Lat && x.Location.Lng == item.Location.Lng);
                                if (index < 0)
                                    PlaceMarkerReadyForRemoved.Add(item);
                            }

                            // BeginInvoke returns at once. The callback takes the same lock, so it
                            // cannot empty the queues while the worker is filling them.
                            CStaticApp.cdapp.WinWPF.Dispatcher.BeginInvoke(new MethodInvoker(() =>
                            {
                                lock (locker)
                                {
                                    foreach (WpfMap.PlaceMarkerInfo item in PlaceMarkerReadyForRemoved)
                                    {
                                        // The entry leaves PlaceMarkerOnMap only if its marker
                                        // object is still in the control's collection; otherwise
                                        // it stays and is queued again on a later pass.
                                        if (CStaticApp.cdapp.Map.mapControlBase.Markers.Contains(item.pm.GMarker))
                                        {
                                            CStaticApp.cdapp.Map.mapControlBase.Markers.Remove(item.pm.GMarker);
                                            PlaceMarkerOnMap.Remove(item);
                                        }
                                    }

                                    foreach (PlaceMarkerData item in PlaceMarkerReadyForAdded)
                                    {
                                        // The marker object is built here, on the UI thread,
                                        // before it is attached to the map control.
                                        WpfMap.PlaceMarkerInfo pmi = new WpfMap.PlaceMarkerInfo(CStaticApp.cdapp.Map, item.Location, item.Name);
                                        CStaticApp.cdapp.Map.mapControlBase.Markers.Add(pmi.pm.GMarker);
                                        PlaceMarkerOnMap.Add(pmi);
                                    }

                                    // Both queues are emptied only after they have been applied,
                                    // so the next rebuild starts from empty lists.
                                    PlaceMarkerReadyForRemoved.Clear();
                                    PlaceMarkerReadyForAdded.Clear();
                                }
                            }), Array.Empty<object>());
                        }
                    }
                }
                catch (Exception)
                {

                }
                // Exceptions thrown during a pass are swallowed, so the loop carries on polling at
                // one-second intervals.
                Thread.Sleep(1000);
            }
        }



    }
}
