/*
 * Working replacement of the native contour library micapsBaseA (contour2D, freecPointer), written
 * from its caller C_ContourLine. contour2D contours a row-major grid of isiz columns and jsiz rows
 * by marching squares at startv, startv + interval, ... up to endv, skipping cells with a corner
 * equal to hund, and joins the segments into lines; a closed line ends on its first point. Points
 * are lon/lat: StartLon + column * LonInterval, StartLat + row * LatInterval. The result is a
 * malloc'd buffer: [0] total floats, [1] line count, then per line its point count, value, colour
 * (the level's number) and x/y pairs, then -1. freecPointer frees it. mode, anaValue and LineNum
 * are not used: the levels always come from startv, endv and interval.
 */
#include <stdlib.h>

typedef struct
{
    float *data;
    long size, capacity;
} Buffer;

static void put(Buffer *buffer, float value)
{
    if (buffer->size == buffer->capacity)
    {
        buffer->capacity = buffer->capacity ? buffer->capacity * 2 : 1024;
        buffer->data = realloc(buffer->data, buffer->capacity * sizeof(float));
    }
    buffer->data[buffer->size++] = value;
}

/* the segment at edge e other than seg that is not used yet, -1 for none */
static int nextSegment(const int *edgeSeg, const char *used, int e, int seg)
{
    for (int k = 0; k < 2; k++)
    {
        int s = edgeSeg[2 * e + k];
        if (s >= 0 && s != seg && !used[s]) return s;
    }
    return -1;
}

float *contour2D(float *grid, float hund, int isiz, int jsiz, int mode, float startv, float endv, float interval,
                 float *anaValue, int LineNum, float StartLon, float StartLat, float LonInterval, float LatInterval)
{
    Buffer out = { 0, 0, 0 };
    int hEdges = (isiz - 1) * jsiz, edges = hEdges + isiz * (jsiz - 1);
    int cells = (isiz - 1) * (jsiz - 1);
    float *px = malloc(sizeof(float) * (edges + 1)), *py = malloc(sizeof(float) * (edges + 1));
    int *edgeSeg = malloc(sizeof(int) * 2 * (edges + 1)), *segEdge = malloc(sizeof(int) * 4 * (cells + 1));
    int *chain = malloc(sizeof(int) * (2 * cells + 2));
    char *used = malloc(2 * cells + 1);
    float level;
    put(&out, 0);
    put(&out, 0);
    for (int n = 0; (level = startv + n * interval) <= endv; n++)
    {
        int segments = 0;
        for (int e = 0; e < 2 * edges; e++) edgeSeg[e] = -1;
        for (int j = 0; j < jsiz - 1; j++)
        {
            for (int i = 0; i < isiz - 1; i++)
            {
                /* corners top-left, top-right, bottom-right, bottom-left; edge k joins corner k and k+1 */
                int ci[4] = { i, i + 1, i + 1, i }, cj[4] = { j, j, j + 1, j + 1 };
                int edge[4] = { j * (isiz - 1) + i, hEdges + j * isiz + i + 1, (j + 1) * (isiz - 1) + i, hEdges + j * isiz + i };
                float v[4];
                int in[4], crossed[4], count = 0, skip = 0;
                for (int k = 0; k < 4; k++)
                {
                    v[k] = grid[cj[k] * isiz + ci[k]];
                    skip |= v[k] == hund;
                    in[k] = v[k] >= level;
                }
                if (skip) continue;
                for (int k = 0; k < 4; k++)
                {
                    int k1 = (k + 1) % 4;
                    float t;
                    if (in[k] == in[k1]) continue;
                    t = (level - v[k]) / (v[k1] - v[k]);
                    px[edge[k]] = StartLon + (ci[k] + t * (ci[k1] - ci[k])) * LonInterval;
                    py[edge[k]] = StartLat + (cj[k] + t * (cj[k1] - cj[k])) * LatInterval;
                    crossed[count++] = edge[k];
                }
                if (count == 4 && ((v[0] + v[1] + v[2] + v[3]) / 4 >= level) != in[0])
                {
                    /* saddle whose centre sides with corners 1 and 3: cut off corners 0 and 2 */
                    int first = crossed[0];
                    crossed[0] = crossed[3];
                    crossed[3] = crossed[2];
                    crossed[2] = crossed[1];
                    crossed[1] = first;
                }
                for (int k = 0; k < count; k += 2)
                {
                    for (int end = 0; end < 2; end++)
                    {
                        int e = crossed[k + end];
                        segEdge[2 * segments + end] = e;
                        edgeSeg[2 * e + (edgeSeg[2 * e] >= 0)] = segments;
                    }
                    segments++;
                }
            }
        }
        /* open lines first, from an edge that only one segment reaches; then the closed ones */
        for (int s = 0; s < segments; s++) used[s] = 0;
        for (int pass = 0; pass < 2; pass++)
        {
            for (int s = 0; s < segments; s++)
            {
                int e, seg = s, length = 0;
                if (used[s]) continue;
                if (pass == 1) e = segEdge[2 * s];
                else if (edgeSeg[2 * segEdge[2 * s] + 1] < 0) e = segEdge[2 * s];
                else if (edgeSeg[2 * segEdge[2 * s + 1] + 1] < 0) e = segEdge[2 * s + 1];
                else continue;
                chain[length++] = e;
                while (seg >= 0)
                {
                    used[seg] = 1;
                    e = segEdge[2 * seg] == e ? segEdge[2 * seg + 1] : segEdge[2 * seg];
                    chain[length++] = e;
                    seg = nextSegment(edgeSeg, used, e, seg);
                }
                put(&out, length);
                put(&out, level);
                put(&out, n);
                for (int k = 0; k < length; k++)
                {
                    put(&out, px[chain[k]]);
                    put(&out, py[chain[k]]);
                }
                out.data[1] += 1;
            }
        }
        if (!(interval > 0)) break;
    }
    put(&out, -1);
    out.data[0] = out.size;
    free(px);
    free(py);
    free(edgeSeg);
    free(segEdge);
    free(chain);
    free(used);
    return out.data;
}

void freecPointer(float *anaValue)
{
    free(anaValue);
}
