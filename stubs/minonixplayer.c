/* Replacement for the maker's minonixplayer.dll, written from its caller OGGPLayer.cs.
   Decoding is libvorbisfile's. The sound card is a plain stand-in: it takes the PCM at the
   stream's pace and writes it to the file named by MINONIX_WAVEOUT (/dev/null when unset). */
#define _POSIX_C_SOURCE 200809L
#include <pthread.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <time.h>
#include <vorbis/vorbisfile.h>

static OggVorbis_File vf;
static vorbis_info *vi;
static FILE *waveout;
static pthread_t thread;
static pthread_mutex_t lock = PTHREAD_MUTEX_INITIALIZER;
static pthread_cond_t wake = PTHREAD_COND_INITIALIZER;
static int result, playing, paused, cancelled, started;
static long taken;

static void rest(long frames)
{
	struct timespec t;
	long long ns;
	clock_gettime(CLOCK_REALTIME, &t);
	ns = t.tv_nsec + frames * 1000000000LL / vi->rate;
	t.tv_sec += ns / 1000000000;
	t.tv_nsec = ns % 1000000000;
	while (!cancelled && !pthread_cond_timedwait(&wake, &lock, &t))
		;
}

static void *play(void *arg)
{
	char buffer[4096];
	int section;
	long n;
	pthread_mutex_lock(&lock);
	while (!cancelled) {
		if (paused) {
			pthread_cond_wait(&wake, &lock);
			continue;
		}
		n = ov_read(&vf, buffer, sizeof buffer, 0, 2, 1, &section);
		if (n <= 0)
			break;
		fwrite(buffer, 1, n, waveout);
		n /= 2 * vi->channels;
		taken += n;
		rest(n);
	}
	playing = 0;
	pthread_mutex_unlock(&lock);
	return NULL;
}

static int stop(void)
{
	pthread_mutex_lock(&lock);
	cancelled = 1;
	pthread_cond_signal(&wake);
	pthread_mutex_unlock(&lock);
	if (started)
		pthread_join(thread, NULL);
	started = 0;
	return 0;
}

static int open_stream(const char *name)
{
	const char *out = getenv("MINONIX_WAVEOUT");
	FILE *f = fopen(name, "rb");
	int r;
	if (!f)
		return 10;
	r = ov_open(f, &vf, NULL, 0);
	if (r) {
		fclose(f);
		return r == OV_ENOTVORBIS ? 3 : r == OV_EBADHEADER ? 7 : 4;
	}
	vi = ov_info(&vf, -1);
	waveout = fopen(out ? out : "/dev/null", "wb");
	return waveout ? 0 : 2;
}

static int openogg(const char *name)
{
	stop();
	if (vi)
		ov_clear(&vf);
	if (waveout)
		fclose(waveout);
	vi = NULL;
	waveout = NULL;
	taken = paused = cancelled = 0;
	result = open_stream(name);
	playing = !result;
	if (playing)
		started = !pthread_create(&thread, NULL, play, NULL);
	return result;
}

static int mmss(char *a, int seconds)
{
	snprintf(a, 300, "%02d:%02d", seconds / 60, seconds % 60);
	return seconds;
}

static int stream(const char *command, char *a)
{
	if (!vi)
		return 0;
	if (!strcmp(command, "gettime"))
		return taken / vi->rate;
	if (!strcmp(command, "gettimestring"))
		return mmss(a, taken / vi->rate);
	if (!strcmp(command, "getseconds"))
		return ov_time_total(&vf, -1);
	if (!strcmp(command, "getsecondsstring"))
		return mmss(a, ov_time_total(&vf, -1));
	if (!strcmp(command, "samplerate"))
		return vi->rate;
	if (!strcmp(command, "intchannels"))
		return vi->channels;
	if (!strcmp(command, "intversion"))
		return vi->version;
	if (!strcmp(command, "bitrate"))
		return vi->bitrate_nominal;
	if (!strcmp(command, "intvendor"))
		snprintf(a, 300, "%s", ov_comment(&vf, -1)->vendor);
	return 0;
}

static int query(const char *command, char *a)
{
	if (!strcmp(command, "intreturn"))
		return result;
	if (!strcmp(command, "flagdewave"))
		return playing;
	if (!strcmp(command, "pause") || !strcmp(command, "resume")) {
		paused = command[0] == 'p';
		pthread_cond_signal(&wake);
		return 0;
	}
	return stream(command, a);
}

int interface1(char *command, char *a, char *b, char *c)
{
	int r;
	if (!strcmp(command, "openogg"))
		return openogg(a);
	if (!strcmp(command, "cancel"))
		return stop();
	pthread_mutex_lock(&lock);
	r = query(command, a);
	pthread_mutex_unlock(&lock);
	return r;
}
