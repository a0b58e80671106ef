/*
 * Stand-in for the native AerialSurveyElevationPartition.dll that 001_AerialSurveyAreaGenerator
 * calls through DllImport (entry points "elevation" and "getElevationLayers"). It splits a height
 * grid into bands of flyalt / scaler metres, reports each band as a layer and, for every connected
 * area of cells in a band, the outline cells in tracing order as contour points.
 */
#include <limits.h>
#include <stdlib.h>

#define NODATA 65535

/* the C# delegates: no UnmanagedFunctionPointer attribute, i.e. stdcall = cdecl on x86_64 */
typedef void (*CreateElevationLayerEvent)(int index, int minalt, int maxalt, int flyalt);
typedef void (*AddContourPointEvent)(int layer_index, int area_index, int i, int j);

/* clockwise from west, rows growing downwards */
static const int dr[8] = { 0, -1, -1, -1, 0, 1, 1, 1 };
static const int dc[8] = { -1, -1, 0, 1, 1, 1, 0, -1 };

/* A last part of less than carrythreshold of a band is carried into the band below it. */
static int band_count(int minalt, int maxalt, int step, double carrythreshold)
{
    int n;
    if (step <= 0)
        return 1;
    n = (maxalt - minalt) / step;
    if (n == 0 || (double)(maxalt - minalt) / step - n > carrythreshold)
        n++;
    return n;
}

int getElevationLayers(int minalt, int maxalt, int flyalt, int scaler, double carrythreshold)
{
    if (maxalt < minalt)
        return 0;
    return band_count(minalt, maxalt, scaler > 0 ? flyalt / scaler : 0, carrythreshold);
}

/* Moore-neighbour tracing of the outline of the area labelled id, from its first cell s in raster
   order (so its west neighbour is outside); stops when the first move would repeat. */
static void trace(const int *area, int width, int height, int id, int s, int layer, int index,
                  AddContourPointEvent addPoint)
{
    int p = s, back = 0, first = -1, steps = 0, k, d, q, r, c;
    for (;;)
    {
        q = -1;
        for (k = 1; k <= 8 && q < 0; k++)
        {
            d = (back + k) % 8;
            r = p / width + dr[d];
            c = p % width + dc[d];
            if (r >= 0 && r < height && c >= 0 && c < width && area[r * width + c] == id)
            {
                q = r * width + c;
                /* the cell looked at before q is outside: keep it as a direction from q */
                r = p / width + dr[(d + 7) % 8] - r;
                c = p % width + dc[(d + 7) % 8] - c;
                for (back = 0; dr[back] != r || dc[back] != c; back++)
                    ;
            }
        }
        if (p == s && steps > 0 && q == first)
            break;
        if (steps == 0)
            first = q;
        if (addPoint)
            addPoint(layer, index, p / width, p % width);
        if (q < 0 || ++steps > 8 * width * height)
            break;
        p = q;
    }
}

int elevation(const int *alt, int width, int height, double carrythreshold, int flyalt, int scaler,
              CreateElevationLayerEvent addLayer, AddContourPointEvent addPoint)
{
    int n = width * height, minalt = INT_MAX, maxalt = INT_MIN, id = 0, step, layers, k, l, top, p, d, r, c;
    int *band, *area, *stack, *count;
    for (k = 0; k < n; k++)
    {
        if (alt[k] == NODATA)
            continue;
        if (alt[k] < minalt)
            minalt = alt[k];
        if (alt[k] > maxalt)
            maxalt = alt[k];
    }
    if (maxalt < minalt)
        return 0;
    step = scaler > 0 ? flyalt / scaler : 0;
    layers = band_count(minalt, maxalt, step, carrythreshold);
    for (l = 0; l < layers; l++)
    {
        if (addLayer)
            addLayer(l, minalt + l * step, l == layers - 1 ? maxalt : minalt + (l + 1) * step - 1, flyalt);
    }

    band = malloc(n * sizeof(int));
    area = malloc(n * sizeof(int));
    stack = malloc(n * sizeof(int));
    count = calloc(layers, sizeof(int));
    if (!band || !area || !stack || !count)
    {
        free(band); free(area); free(stack); free(count);
        return -1;
    }
    for (k = 0; k < n; k++)
    {
        band[k] = alt[k] == NODATA ? -1 : step > 0 ? (alt[k] - minalt) / step : 0;
        if (band[k] >= layers)
            band[k] = layers - 1;
        area[k] = -1;
    }
    /* areas are 8-connected cells of one band, numbered per layer in raster order */
    for (k = 0; k < n; k++)
    {
        if (band[k] < 0 || area[k] >= 0)
            continue;
        l = band[k];
        area[k] = id;
        stack[0] = k;
        top = 1;
        while (top > 0)
        {
            p = stack[--top];
            for (d = 0; d < 8; d++)
            {
                r = p / width + dr[d];
                c = p % width + dc[d];
                if (r >= 0 && r < height && c >= 0 && c < width && band[r * width + c] == l && area[r * width + c] < 0)
                {
                    area[r * width + c] = id;
                    stack[top++] = r * width + c;
                }
            }
        }
        trace(area, width, height, id++, k, l, count[l]++, addPoint);
    }
    free(band); free(area); free(stack); free(count);
    return layers;
}
