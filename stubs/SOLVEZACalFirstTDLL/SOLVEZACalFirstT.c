/*
 * Stand-in for the native first-arrival library SOLVEZACalFirstTDLL.dll (the maker's own picker,
 * not in the repository). This is our own code, written from its only caller
 * (CRSMCallFirstWindow.CalculateResultDatas) and the P/Invoke declaration in
 * src/CCallFirstAlgorithm.cs; the structs below match that declaration's sequential layout.
 *
 * Method (a plain energy-ratio picker):
 *   S1R[i]    = mean square energy of the next ns samples / that of the previous nl = 4*ns samples
 *               ("MSE" ratio; ns = one period of nFrequencyFREHz), so it peaks where energy starts.
 *   DifS1R[i] = S1R[i] - S1R[i-1] ("DE").
 *   TI[]      = local maxima of S1R inside the search window, strongest first, at least ns apart;
 *               TA[] their S1R values; TAI[] the sample of largest |x| within half a period after.
 *               With no rise above 1, TINum is 1 and TI[0] is the window start with TA[0] = 0.
 *   ST        = dominant frequency (Hz) after TI[0], from the mean square slope (Rice's formula:
 *               sum(dx^2)/sum(x^2) = 2(1 - cos(2 pi f dt))); nFrequencyFREHz if that fails.
 * The search window is the samples whose time fDelayus + i*fDtus lies in [fPreTBinus, fPreTEndus].
 * fPreInstNoise >= 0 sets the noise floor added to the long-term energy (default: 1e-4 of the
 * trace's mean energy). nSNR, nPerferFOrB, nPreNP and nZeroMode are accepted and not used.
 * Returns 0 (false) for a null or short (< 8) trace, an all-zero (or constant) trace or an empty
 * search window.
 * Build: gcc -O2 -shared -fPIC -o SOLVEZACalFirstTDLL.dll SOLVEZACalFirstT.c -lm
 */
#include <math.h>
#include <stdlib.h>

#ifdef _WIN32
#define EXPORT __declspec(dllexport)
#else
#define EXPORT __attribute__((visibility("default")))
#endif

#define MAX_TINUM 10
#define PI 3.14159265358979323846

typedef struct
{
    int nFrequencyFREHz;
    float fDelayus;
    float fDtus;
    int nDataLen;
    float fPreTBinus;
    float fPreTEndus;
    int nSNR;
    int nPerferFOrB;
    int nPreNP;
    float fPreInstNoise;
    int nZeroMode;
} SOLVEZA_CAL_FIRST_SETPARAM;

typedef struct
{
    int TINum;
    int TI[MAX_TINUM];
    float TA[MAX_TINUM];
    int TAI[MAX_TINUM];
    int ST;
    float *S1R;
    float *DifS1R;
    int nS1RDataLen;
} SOLVEZA_CAL_FIRST_GETPARAM;

EXPORT int SOLVEZACalFirstT(const float *pData, int nDataLen, SOLVEZA_CAL_FIRST_SETPARAM *set,
                            SOLVEZA_CAL_FIRST_GETPARAM *get)
{
    if (pData == NULL || set == NULL || get == NULL || nDataLen < 8)
        return 0;
    int n = nDataLen, i, k;
    double dt = set->fDtus > 0 ? set->fDtus : 1, mean = 0;
    for (i = 0; i < n; i++)
        mean += pData[i];
    mean /= n;
    double *cum = malloc(sizeof(double) * (n + 1)), *r = malloc(sizeof(double) * n);
    if (cum == NULL || r == NULL)
    {
        free(cum);
        free(r);
        return 0;
    }
    cum[0] = 0;  /* cum[i] = sum of (x - mean)^2 over samples [0, i) */
    for (i = 0; i < n; i++)
        cum[i + 1] = cum[i] + (pData[i] - mean) * (pData[i] - mean);
    double floorE = set->fPreInstNoise >= 0 ? set->fPreInstNoise : 1e-4 * cum[n] / n;
    double f0 = set->nFrequencyFREHz > 0 ? set->nFrequencyFREHz : 400;
    int ns = (int)(1e6 / f0 / dt + 0.5), nl;
    if (ns > n / 4) ns = n / 4;
    if (ns < 2) ns = 2;
    nl = 4 * ns;
    /* search window in samples; the ratio is defined from ns on, where there is some history */
    int ib = (int)ceil((set->fPreTBinus - set->fDelayus) / dt);
    int ie = (int)floor((set->fPreTEndus - set->fDelayus) / dt);
    if (ib < ns) ib = ns;
    if (ie > n - 2) ie = n - 2;
    if (cum[n] <= 0 || ie < ib)
    {
        free(cum);
        free(r);
        return 0;
    }

    int m = get->nS1RDataLen < n ? get->nS1RDataLen : n;  /* caller-allocated curve length */
    for (i = 0; i < n; i++)
    {
        int lb = i - nl < 0 ? 0 : i - nl, se = i + ns > n ? n : i + ns;
        r[i] = i < ns ? 0 : ((cum[se] - cum[i]) / (se - i)) / ((cum[i] - cum[lb]) / (i - lb) + floorE);
        if (i < m && get->S1R) get->S1R[i] = (float)r[i];
        if (i < m && get->DifS1R) get->DifS1R[i] = (float)(i == 0 ? 0 : r[i] - r[i - 1]);
    }

    /* candidates: local maxima of the ratio above 1, strongest first, kept ns apart */
    get->TINum = 0;
    for (k = 0; k < MAX_TINUM; k++)
    {
        int best = -1, j, near;
        for (i = ib; i <= ie; i++)
        {
            for (j = 0, near = 0; j < k; j++)
                near |= abs(i - get->TI[j]) < ns;
            if (!near && r[i] > 1 && r[i] >= r[i - 1] && r[i] >= r[i + 1] && (best < 0 || r[i] > r[best]))
                best = i;
        }
        if (best < 0)
            break;
        get->TI[k] = best;
        get->TA[k] = (float)r[best];
        get->TINum = k + 1;
    }
    if (get->TINum == 0)  /* no energy rise: the window start, strength 0 */
    {
        get->TI[0] = ib;
        get->TA[0] = 0;
        get->TINum = 1;
    }

    /* dominant frequency after the strongest onset (Rice's formula), over up to 4 nominal periods */
    int t0 = get->TI[0], te = t0 + 4 * ns > n ? n : t0 + 4 * ns;
    double sx = cum[te] - cum[t0], sd = 0;
    for (i = t0; i + 1 < te; i++)
        sd += (double)(pData[i + 1] - pData[i]) * (pData[i + 1] - pData[i]);
    double c = sx > 0 && te - t0 > 1 ? 1 - 0.5 * sd / sx * (te - t0) / (te - t0 - 1) : 2;
    double f = c > -1 && c < 1 ? acos(c) / (2 * PI * dt * 1e-6) : f0;
    get->ST = (int)(f + 0.5);

    /* first amplitude peak: the largest |x| within half a dominant period after each onset */
    int half = (int)(0.5e6 / f / dt + 0.5);
    if (half < 1) half = 1;
    for (k = 0; k < get->TINum; k++)
    {
        int a = get->TI[k], e = a + half > n ? n : a + half;
        get->TAI[k] = a;
        for (i = a; i < e; i++)
            if (fabs(pData[i] - mean) > fabs(pData[get->TAI[k]] - mean))
                get->TAI[k] = i;
    }
    free(cum);
    free(r);
    return 1;
}
