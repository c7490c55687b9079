/*
 * Voice tags: feature extraction and matching (bluetooth2.dll's CreateCEP and CEPDistance).
 *
 * cep_create(wav, silence) reads a PCM mono WAV file (8 or 16 bits), finds the spoken word,
 * computes mel cepstral coefficients of every 10 ms frame of it and writes them to <name>.cep
 * beside the WAV: "CEP1", frame count, coefficient count, then the coefficients as floats.
 * cep_distance(a, b) compares two .cep files by dynamic time warping; the distance is normalised
 * by length and scaled so that the same word said again stays below 1.0.
 */
#include <math.h>
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>

#define SE_SUCCESS          0
#define SE_FILENOTFOUND    -1
#define SE_OUTPUTFILEERROR -2
#define SE_INVALIDWAVFILE  -3
#define SE_UNSUPPORTEDWAV  -4
#define SE_OUTOFMEMORY     -5

#define FRAME_MS  25
#define HOP_MS    10
#define FFT_SIZE  512
#define FILTERS   24
#define CEPS      12
/* Mean DTW frame distance that counts as 1.0 */
#define DISTANCE_SCALE 14.0f
/* Lowest dB above the noise floor that counts as speech */
#define SPEECH_DB 12.0

/* Windows paths arrive with backslashes. */
static char *unix_path(const char *path, const char *ext)
{
	size_t n = strlen(path);
	char *p = malloc(n + 5);
	size_t i;
	if (p == NULL)
		return NULL;
	for (i = 0; i <= n; i++)
		p[i] = path[i] == '\\' ? '/' : path[i];
	if (ext != NULL) {
		char *dot = strrchr(p, '.');
		char *slash = strrchr(p, '/');
		if (dot != NULL && (slash == NULL || dot > slash))
			*dot = 0;
		strcat(p, ext);
	}
	return p;
}

static uint32_t le32(const unsigned char *b) { return b[0] | b[1] << 8 | b[2] << 16 | (uint32_t)b[3] << 24; }
static uint16_t le16(const unsigned char *b) { return b[0] | b[1] << 8; }

/* Reads the samples as floats; returns their count or an SE_ code. */
static int read_wav(const char *path, float **samples, int *rate)
{
	FILE *f = fopen(path, "rb");
	unsigned char h[12], c[8], fmt[16];
	int bits = 0, have_fmt = 0, count, i;
	uint32_t size;
	unsigned char *data;

	if (f == NULL)
		return SE_FILENOTFOUND;
	if (fread(h, 1, 12, f) != 12 || memcmp(h, "RIFF", 4) != 0 || memcmp(h + 8, "WAVE", 4) != 0) {
		fclose(f);
		return SE_INVALIDWAVFILE;
	}
	for (;;) {
		if (fread(c, 1, 8, f) != 8) {
			fclose(f);
			return SE_INVALIDWAVFILE;
		}
		size = le32(c + 4);
		if (memcmp(c, "fmt ", 4) == 0) {
			if (size < 16 || fread(fmt, 1, 16, f) != 16) {
				fclose(f);
				return SE_INVALIDWAVFILE;
			}
			fseek(f, size - 16 + (size & 1), SEEK_CUR);
			bits = le16(fmt + 14);
			*rate = (int)le32(fmt + 4);
			if (le16(fmt) != 1 || le16(fmt + 2) != 1 || (bits != 8 && bits != 16) || *rate < 4000) {
				fclose(f);
				return SE_UNSUPPORTEDWAV;
			}
			have_fmt = 1;
		} else if (memcmp(c, "data", 4) == 0 && have_fmt) {
			break;
		} else {
			fseek(f, size + (size & 1), SEEK_CUR);
		}
	}
	data = malloc(size + 1);
	*samples = malloc(sizeof(float) * (size + 1));
	if (data == NULL || *samples == NULL) {
		free(data);
		free(*samples);
		fclose(f);
		return SE_OUTOFMEMORY;
	}
	size = fread(data, 1, size, f);
	fclose(f);
	count = bits == 8 ? (int)size : (int)size / 2;
	for (i = 0; i < count; i++)
		(*samples)[i] = bits == 8 ? (data[i] - 128) * 256.0f : (float)(int16_t)le16(data + 2 * i);
	free(data);
	return count;
}

/* In-place radix-2 FFT of FFT_SIZE points. */
static void fft(float *re, float *im)
{
	int n = FFT_SIZE, i, j, k, len;
	for (i = 1, j = 0; i < n; i++) {
		int bit = n >> 1;
		for (; j & bit; bit >>= 1)
			j ^= bit;
		j ^= bit;
		if (i < j) {
			float t = re[i]; re[i] = re[j]; re[j] = t;
			t = im[i]; im[i] = im[j]; im[j] = t;
		}
	}
	for (len = 2; len <= n; len <<= 1) {
		double a = -2 * M_PI / len;
		for (i = 0; i < n; i += len)
			for (k = 0; k < len / 2; k++) {
				float wr = (float)cos(a * k), wi = (float)sin(a * k);
				float xr = re[i + k + len / 2] * wr - im[i + k + len / 2] * wi;
				float xi = re[i + k + len / 2] * wi + im[i + k + len / 2] * wr;
				re[i + k + len / 2] = re[i + k] - xr;
				im[i + k + len / 2] = im[i + k] - xi;
				re[i + k] += xr;
				im[i + k] += xi;
			}
	}
}

static double mel(double hz) { return 2595 * log10(1 + hz / 700); }

/* Mel cepstrum of one frame (CEPS coefficients, c0 left out). */
static void frame_cepstrum(const float *x, int len, int rate, float *out)
{
	float re[FFT_SIZE], im[FFT_SIZE];
	double energy[FILTERS], top = mel(rate / 2.0);
	int i, k, b;

	memset(re, 0, sizeof(re));
	memset(im, 0, sizeof(im));
	for (i = 0; i < len && i < FFT_SIZE; i++)
		re[i] = (x[i] - (i > 0 ? 0.97f * x[i - 1] : 0)) * (float)(0.54 - 0.46 * cos(2 * M_PI * i / (len - 1)));
	fft(re, im);
	for (b = 0; b < FILTERS; b++) {
		double lo = top * b / (FILTERS + 1), mid = top * (b + 1) / (FILTERS + 1), hi = top * (b + 2) / (FILTERS + 1);
		energy[b] = 1e-3;
		for (k = 0; k <= FFT_SIZE / 2; k++) {
			double m = mel((double)k * rate / FFT_SIZE), w = 0;
			if (m > lo && m <= mid)
				w = (m - lo) / (mid - lo);
			else if (m > mid && m < hi)
				w = (hi - m) / (hi - mid);
			energy[b] += w * (re[k] * re[k] + im[k] * im[k]);
		}
		energy[b] = log(energy[b]);
	}
	for (i = 0; i < CEPS; i++) {
		double c = 0;
		for (b = 0; b < FILTERS; b++)
			c += energy[b] * cos(M_PI * (i + 1) * (b + 0.5) / FILTERS);
		out[i] = (float)c;
	}
}

static int compare_double(const void *a, const void *b)
{
	double d = *(const double *)a - *(const double *)b;
	return d < 0 ? -1 : d > 0;
}

int cep_create(const char *wav, float silence)
{
	char *in = unix_path(wav, NULL), *out = unix_path(wav, ".cep");
	float *x = NULL, *ceps = NULL;
	double *db = NULL, *sorted = NULL, floor_db, peak_db;
	int rate = 8000, count, len, hop, frames, i, j, first = -1, last = -1, run_first = -1, gap = 0, best = 0, start = 0, n = 0;
	FILE *f;

	if (in == NULL || out == NULL) {
		free(in);
		free(out);
		return SE_OUTOFMEMORY;
	}
	count = read_wav(in, &x, &rate);
	free(in);
	if (count < 0) {
		free(out);
		return count;
	}
	len = rate * FRAME_MS / 1000;
	hop = rate * HOP_MS / 1000;
	frames = count >= len ? (count - len) / hop + 1 : 0;
	db = malloc(sizeof(double) * (frames + 1));
	sorted = malloc(sizeof(double) * (frames + 1));
	ceps = malloc(sizeof(float) * CEPS * (frames + 1));
	if (db == NULL || sorted == NULL || ceps == NULL) {
		free(x); free(db); free(sorted); free(ceps); free(out);
		return SE_OUTOFMEMORY;
	}

	/* Frame energies; the noise floor is the 10th percentile, the peak the 95th. */
	for (i = 0; i < frames; i++) {
		double e = 1;
		for (j = 0; j < len; j++)
			e += (double)x[i * hop + j] * x[i * hop + j];
		db[i] = sorted[i] = 10 * log10(e / len);
	}
	if (frames > 0) {
		qsort(sorted, frames, sizeof(double), compare_double);
		floor_db = sorted[frames / 10];
		peak_db = sorted[frames * 95 / 100];
		/* The word is the longest run of speech frames; pauses shorter than silence seconds stay in it. */
		if (peak_db - floor_db >= SPEECH_DB) {
			double threshold = floor_db + (peak_db - floor_db) * 0.2;
			int max_gap = (int)(silence * 1000 / HOP_MS);
			for (i = 0; i <= frames; i++) {
				if (i < frames && db[i] > threshold) {
					if (run_first == -1)
						run_first = i;
					last = i;
					gap = 0;
				} else if (run_first != -1 && (i == frames || ++gap > max_gap)) {
					if (last - run_first + 1 > best) {
						best = last - run_first + 1;
						first = run_first;
					}
					run_first = -1;
				}
			}
		}
	}
	if (first != -1) {
		start = first;
		n = best;
	}
	/* Mean cepstrum removed: the same word through another channel keeps its shape. */
	for (i = 0; i < n; i++)
		frame_cepstrum(x + (start + i) * hop, len, rate, ceps + i * CEPS);
	for (j = 0; j < CEPS && n > 0; j++) {
		double mean = 0;
		for (i = 0; i < n; i++)
			mean += ceps[i * CEPS + j];
		mean /= n;
		for (i = 0; i < n; i++)
			ceps[i * CEPS + j] -= (float)mean;
	}
	free(x);
	free(db);
	free(sorted);

	f = fopen(out, "wb");
	free(out);
	if (f == NULL) {
		free(ceps);
		return SE_OUTPUTFILEERROR;
	}
	i = CEPS;
	fwrite("CEP1", 1, 4, f);
	fwrite(&n, sizeof(int), 1, f);
	fwrite(&i, sizeof(int), 1, f);
	fwrite(ceps, sizeof(float) * CEPS, n, f);
	free(ceps);
	return fclose(f) == 0 ? SE_SUCCESS : SE_OUTPUTFILEERROR;
}

/* Loads a .cep file; returns its frame count, -1 on error. */
static int read_cep(const char *name, float **ceps)
{
	char *path = unix_path(name, NULL), magic[4];
	int n = -1, dims = 0;
	FILE *f = path != NULL ? fopen(path, "rb") : NULL;
	free(path);
	if (f == NULL)
		return -1;
	if (fread(magic, 1, 4, f) == 4 && memcmp(magic, "CEP1", 4) == 0 && fread(&n, sizeof(int), 1, f) == 1 &&
	    fread(&dims, sizeof(int), 1, f) == 1 && dims == CEPS && n >= 0 && (*ceps = malloc(sizeof(float) * CEPS * (n + 1))) != NULL) {
		if (fread(*ceps, sizeof(float) * CEPS, n, f) != (size_t)n) {
			free(*ceps);
			n = -1;
		}
	} else
		n = -1;
	fclose(f);
	return n;
}

float cep_distance(const char *name1, const char *name2)
{
	float *a = NULL, *b = NULL, result = 99999.0f;
	int n = read_cep(name1, &a), m = read_cep(name2, &b), i, j, k;
	double *d;

	if (n > 0 && m > 0 && (d = malloc(sizeof(double) * (n + 1) * (m + 1))) != NULL) {
		/* d[i][j]: least summed frame distance aligning a[0..i) with b[0..j). */
		for (i = 0; i <= n; i++)
			for (j = 0; j <= m; j++) {
				double best = HUGE_VAL, cost = 0;
				if (i == 0 || j == 0) {
					d[i * (m + 1) + j] = i == 0 && j == 0 ? 0 : HUGE_VAL;
					continue;
				}
				for (k = 0; k < CEPS; k++) {
					double diff = a[(i - 1) * CEPS + k] - b[(j - 1) * CEPS + k];
					cost += diff * diff;
				}
				cost = sqrt(cost);
				if (d[(i - 1) * (m + 1) + j - 1] < best) best = d[(i - 1) * (m + 1) + j - 1] + cost;
				if (d[(i - 1) * (m + 1) + j] + cost < best) best = d[(i - 1) * (m + 1) + j] + cost;
				if (d[i * (m + 1) + j - 1] + cost < best) best = d[i * (m + 1) + j - 1] + cost;
				d[i * (m + 1) + j] = best;
			}
		/* Normalised by the mean length of the two words. */
		result = (float)(d[n * (m + 1) + m] * 2 / (n + m) / DISTANCE_SCALE);
		free(d);
	}
	free(a);
	free(b);
	return result;
}
