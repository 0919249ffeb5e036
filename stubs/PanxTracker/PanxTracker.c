/* Stand-in for the native face tracker plugin (libPanxTrackerUnityPlugin.so) that Tracker calls.
 * No camera image is analysed: the face "in front of the camera" is read from a face file that the
 * player names with _setFace. Tracking runs from _trackFromImage until _stopTracker, and only once
 * _initTracker has opened its configuration file; like a real tracker, a run finds the face only in the
 * frames it is given, from the second _writeFrame since its _trackFromImage on. Face file lines:
 *   pose tx ty tz rx ry rz | focus f | G.I x y X Y Z Xr Yr Zr      (# starts a comment) */
#include <stdio.h>
#include <stdlib.h>
#include <string.h>

typedef struct { int group, index; float p2[2], p3[3], rel[3]; } FeaturePoint;

static FeaturePoint points[512];
static int pointCount, hasFace, configured, tracking, frames, framesGiven, boundTexture, imageWidth, imageHeight;
static float pose[6], faceFocus, configFocus;

int _setFace(const char *path)
{
    hasFace = 0;
    pointCount = 0;
    if (path == NULL) return 1;
    FILE *f = fopen(path, "r");
    if (f == NULL) return 0;
    char line[512];
    while (fgets(line, sizeof line, f)) {
        char *hash = strchr(line, '#');
        if (hash) *hash = '\0';
        FeaturePoint *p = &points[pointCount];
        if (sscanf(line, " pose %f %f %f %f %f %f", &pose[0], &pose[1], &pose[2], &pose[3], &pose[4], &pose[5]) == 6) continue;
        if (sscanf(line, " focus %f", &faceFocus) == 1) continue;
        if (pointCount < 512 && sscanf(line, " %d.%d %f %f %f %f %f %f %f %f", &p->group, &p->index, &p->p2[0], &p->p2[1],
                   &p->p3[0], &p->p3[1], &p->p3[2], &p->rel[0], &p->rel[1], &p->rel[2]) == 10) pointCount++;
    }
    fclose(f);
    hasFace = 1;
    return 1;
}

void _initTracker(const char *configuration, int width, int height)
{
    FILE *f = fopen(configuration, "r");
    configured = f != NULL;
    imageWidth = width;
    imageHeight = height;
    if (f == NULL) return;
    char line[256];
    while (fgets(line, sizeof line, f)) sscanf(line, " camera_focus %f", &configFocus);
    fclose(f);
}

void _trackFromImage(int width, int height, int orientation, int flip)
{
    tracking = configured;
    framesGiven = 0;
    imageWidth = width;
    imageHeight = height;
}

void _stopTracker(void) { tracking = 0; }

void _writeFrame(const void *pixelData) { if (tracking) { frames++; framesGiven++; } }

void _bindTexture(int texID) { boundTexture = texID; }

static int tracked(void) { return tracking && hasFace && framesGiven >= 2; }

const char *_getTrackingResults(void)
{
    char text[128];
    snprintf(text, sizeof text, tracked() ? "TRACKING frame %d" : "NOT TRACKING frame %d", frames);
    return strdup(text); /* the caller frees the returned string */
}

void _get3DData(float *tx, float *ty, float *tz, float *rx, float *ry, float *rz, int *status)
{
    int on = tracked();
    *tx = on ? pose[0] : 0; *ty = on ? pose[1] : 0; *tz = on ? pose[2] : 0;
    *rx = on ? pose[3] : 0; *ry = on ? pose[4] : 0; *rz = on ? pose[5] : 0;
    *status = on;
}

void _getCameraInfo(float *focus) { *focus = hasFace ? faceFocus : configFocus; }

static int featurePoints(int number, const int *groups, const int *indices, float *positions, int kind)
{
    int size = kind == 0 ? 2 : 3;
    for (int i = 0; i < number; i++) {
        const float *value = NULL;
        for (int j = 0; j < pointCount && tracked(); j++)
            if (points[j].group == groups[i] && points[j].index == indices[i])
                value = kind == 0 ? points[j].p2 : kind == 1 ? points[j].p3 : points[j].rel;
        for (int k = 0; k < size; k++) positions[i * size + k] = value ? value[k] : 0;
    }
    return tracked();
}

int _getFeaturePoints2D(int number, const int *groups, const int *indices, float *positions)
{ return featurePoints(number, groups, indices, positions, 0); }

int _getFeaturePoints3D(int number, const int *groups, const int *indices, float *positions)
{ return featurePoints(number, groups, indices, positions, 1); }

int _getFeaturePoints3DRelative(int number, const int *groups, const int *indices, float *positions)
{ return featurePoints(number, groups, indices, positions, 2); }
