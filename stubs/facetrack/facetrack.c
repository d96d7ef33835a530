/*
 * Stand-in for the face-tracking SDK (native-lib / __Internal). It does not watch a camera: it
 * replays a recording, a text file of lines "KIND PAYLOAD". Each call takes the next line of its
 * kind and keeps the last one when they run out. Answers that the real SDK sends back as Unity
 * messages go through the callback that the player hands over (facetrack_set_send_message).
 */
#include <stdio.h>
#include <stdlib.h>
#include <string.h>

typedef void (*send_message_fn)(const char *object, const char *method, const char *message);

enum { POINTS, FACE, TONGUE, EYEOPEN, EYEBALL, DOUBLEEYEBALL, KINDS };
static const char *kind_names[KINDS] = { "points", "face", "tongue", "eyeopen", "eyeball", "doubleeyeball" };

static char **lines[KINDS];
static int counts[KINDS];
static int places[KINDS];
static float data_out[206];
static send_message_fn send_message;
static int tongue_avs;
static float tongue_delta;

void facetrack_set_send_message(send_message_fn fn) { send_message = fn; }

/* Opens a recording, forgetting the one before and starting each kind from its first line. */
int facetrack_replay(const char *path)
{
    for (int k = 0; k < KINDS; k++) {
        for (int i = 0; i < counts[k]; i++) free(lines[k][i]);
        free(lines[k]);
        lines[k] = NULL;
        counts[k] = places[k] = 0;
    }
    FILE *f = fopen(path, "r");
    if (!f) return -1;
    char *line = NULL;
    size_t cap = 0;
    int total = 0;
    while (getline(&line, &cap, f) >= 0) {
        line[strcspn(line, "\r\n")] = 0;
        char *space = strchr(line, ' ');
        if (!space) continue;
        *space = 0;
        for (int k = 0; k < KINDS; k++) {
            if (strcmp(line, kind_names[k]) != 0) continue;
            lines[k] = realloc(lines[k], sizeof(char *) * (counts[k] + 1));
            lines[k][counts[k]++] = strdup(space + 1);
            total++;
        }
    }
    free(line);
    fclose(f);
    return total;
}

static const char *next_line(int kind)
{
    if (counts[kind] == 0) return NULL;
    const char *l = lines[kind][places[kind]];
    if (places[kind] < counts[kind] - 1) places[kind]++;
    return l;
}

static void send(int kind, const char *method)
{
    const char *l = next_line(kind);
    if (l && send_message) send_message("HONGRUAN_RECEIVER", method, l);
}

/* 101 points (x, y in camera pixels), roll, yaw, pitch, face flag: 206 floats. */
float *getDataOut(void)
{
    const char *l = next_line(POINTS);
    memset(data_out, 0, sizeof data_out);
    for (int i = 0; l && *l && i < 206; i++) {
        char *end;
        data_out[i] = strtof(l, &end);
        if (end == l) break;
        l = end + strspn(end, " ,;\t");
    }
    return data_out;
}

int initFaceProcess(void) { return 1; }

void SetImage(unsigned char *bytes, int w, int h) { send(FACE, "ReceiveFaceData"); }

void setTongueArgument(int avs, float delta) { tongue_avs = avs; tongue_delta = delta; }

void getTongue(void) { send(TONGUE, "ReceiverTongue"); }

void getEyeOpenData(void) { send(EYEOPEN, "ReceiverEyeOpenData"); }

void getEyeBallData(void) { send(EYEBALL, "ReceiverEyeBallData"); }

void getDoubleEyeBallData2(void) { send(DOUBLEEYEBALL, "ReceiverDoubleEyeBallData"); }
