/* Stand-in for the vision library (libVisageVision.so) that Tracker loads before the tracker plugin. */
static int loaded;

void _loadVisageVision(void) { loaded = 1; }
