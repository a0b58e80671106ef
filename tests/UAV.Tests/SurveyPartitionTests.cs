/*
 * Writes synthetic SRTM height tiles into a temporary directory, points the static srtm data
 * directory at it, and checks how the survey-area generator splits a 0.02° square into altitude
 * layers. The cases are flat ground (one layer), an eastward slope (three bands), too few corners
 * and no data (no layers). The class shares the "srtm" xUnit collection with other tests, so tests
 * that repoint the shared directory never run in parallel.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using GMap.NET;
using Xunit;
using Generator = AerialSurveyAreaGenerator.AerialSurveyAreaGenerator;

namespace UAV.Tests
{
    [Collection("srtm")]
    public class SurveyPartitionTests : IDisposable
    {
        /// <summary>
        /// xUnit makes a new instance for each test, so each test gets its own directory, and
        /// Dispose deletes it with everything written into it.
        /// </summary>
        readonly string dir = Path.Combine(Path.GetTempPath(), "srtmsurvey" + Guid.NewGuid().ToString("N"));

        public SurveyPartitionTests()
        {
            Directory.CreateDirectory(dir);
        }

        public void Dispose()
        {
            Directory.Delete(dir, true);
        }

        /// <summary>3 arc-second tile, height(row, col) with row 0 at the north edge.</summary>
        void WriteTile(string name, Func<int, int, int> height)
        {
            // 1201 x 1201 signed 16-bit samples, written high byte first; sample i sits at row i /
            // 1201 and column i % 1201.
            var raw = new byte[1201 * 1201 * 2];
            for (int i = 0; i < 1201 * 1201; i++)
            {
                short h = (short)height(i / 1201, i % 1201);
                raw[i * 2] = (byte)(h >> 8);
                raw[i * 2 + 1] = (byte)h;
            }
            File.WriteAllBytes(Path.Combine(dir, name + ".hgt"), raw);
            // Tile names follow the south-west corner, so N34E108 covers latitudes 34 to 35 and
            // longitudes 108 to 109.
            srtm.datadirectory = dir;
        }

        static List<PointLatLng> Square(double lat, double lng)
        {
            // Corners in the order south-west, north-west, north-east, south-east.
            return new List<PointLatLng> { new PointLatLng(lat, lng), new PointLatLng(lat + 0.02, lng), new PointLatLng(lat + 0.02, lng + 0.02), new PointLatLng(lat, lng + 0.02) };
        }

        [Fact]
        public void FlatAreaIsOneLayerHoldingThePolygon()
        {
            WriteTile("N34E108", (r, c) => 500);
            var bounder = Square(34.4, 108.4);
            var generator = new Generator();

            var layers = generator.Generate(bounder, 300);

            // layers is keyed (its Values are used below), so layers[0] is the entry with key 0,
            // not a list position.
            Assert.Single(layers);
            Assert.Equal(500, layers[0].MinAlt);
            // The flying altitude is the ground height plus the 300 passed to Generate: 500 + 300
            // = 800.
            Assert.Equal(800, layers[0].AbsFlyAlt);
            Assert.Equal(bounder, layers[0].Areas[0].Locations);
            // the generator keeps its own copy of the polygon
            bounder[0] = new PointLatLng(34.39, 108.4);
            Assert.False(generator.IsEqualToLastBounder(bounder));
        }

        [Fact]
        public void SlopeIsSplitIntoBandsWithContoursInsideTheArea()
        {
            // 10 m per sample eastwards: 4800..5040 m over the square, bands of 300 / 3 = 100 m
            WriteTile("N35E108", (r, c) => 10 * c);
            var bounder = Square(35.4, 108.4);
            // locations.kml is read back after Generate with one line per area, so an old copy is
            // removed first and cannot skew the count.
            File.Delete("locations.kml");

            var layers = new Generator().Generate(bounder, 300);

            // Columns 480 to 504 give 4800 to 5040 m, so the bands are 4800–4900, 4900–5000 and
            // 5000–5040.
            Assert.Equal(3, layers.Count);
            var locations = layers.Values.Select(l => l.Areas.Values.SelectMany(a => a.Locations).ToList()).ToList();
            Assert.All(locations, Assert.NotEmpty);
            // Every contour point must stay within the square, allowing 1e-9° for rounding.
            Assert.All(locations.SelectMany(l => l), p => Assert.True(p.Lat >= 35.4 - 1e-9 && p.Lat <= 35.42 + 1e-9 && p.Lng >= 108.4 - 1e-9 && p.Lng <= 108.42 + 1e-9, p.ToString()));
            // the low band lies west of the high band
            Assert.True(locations[0].Max(p => p.Lng) < locations[2].Min(p => p.Lng));
            Assert.Equal(layers.Values.Sum(l => l.Areas.Count), File.ReadAllLines("locations.kml").Length);
            File.Delete("locations.kml");
        }

        [Fact]
        public void FewerThanThreePointsGiveNoLayers()
        {
            // Two corners make no polygon, so the result is an empty collection rather than null
            // or an exception.
            Assert.Empty(new Generator().Generate(Square(34.4, 108.4).Take(2).ToList(), 300));
        }

        [Fact]
        public void MissingTileMarksCellsAsNoData()
        {
            // No N36E108 tile is written, so the square at 36.4, 108.4 has no height data at all.
            srtm.datadirectory = dir;

            // every cell is no data, so the partition finds no band (a height of 0 would give one)
            var layers = new Generator().Generate(Square(36.4, 108.4), 300);

            Assert.NotNull(layers);
            Assert.Empty(layers);
        }
    }
}
