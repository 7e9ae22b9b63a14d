/* Stand-in for the native quadratic fit library (SolnpQuadFit.dll) that the fluorescence
 * detector's wavelength calibration calls (SolnpQuadraticFit.cs): the least-squares quadratic
 * y = c + l*x + q*x^2 through the data, kept between a lower and an upper quadratic on
 * [xMin, xMax] (checked at 51 points there). The optimum of this convex problem solves the data's
 * least squares with some of the bounds met exactly (none, or up to three): every such set is
 * tried and the best fit that keeps all bounds is taken. Own code, written from the callers. */
#include <stdlib.h>
#include <math.h>

typedef struct
{
    double parameters[3]; /* constant, linear, quadratic */
    double objective;     /* sum of the squared residuals */
    unsigned char converged;
} OptimizationResult;

#define POINTS 51
#define SCALE 1000.0 /* x is taken in thousands, so that the three unknowns are of one size */

/* Solves the n by n system a (row-major) x = b with partial pivoting; 0 when it is singular. */
static int solve(int n, double *a, double *b)
{
    for (int col = 0; col < n; col++)
    {
        int pivot = col;
        for (int row = col + 1; row < n; row++)
            if (fabs(a[row * n + col]) > fabs(a[pivot * n + col]))
                pivot = row;
        if (fabs(a[pivot * n + col]) < 1e-12)
            return 0;
        for (int k = 0; k < n; k++)
        {
            double t = a[col * n + k]; a[col * n + k] = a[pivot * n + k]; a[pivot * n + k] = t;
        }
        double t = b[col]; b[col] = b[pivot]; b[pivot] = t;
        for (int row = col + 1; row < n; row++)
        {
            double f = a[row * n + col] / a[col * n + col];
            for (int k = col; k < n; k++)
                a[row * n + k] -= f * a[col * n + k];
            b[row] -= f * b[col];
        }
    }
    for (int row = n - 1; row >= 0; row--)
    {
        for (int k = row + 1; k < n; k++)
            b[row] -= a[row * n + k] * b[k];
        b[row] /= a[row * n + row];
    }
    return 1;
}

/* The least squares (normal equations ata, aty) with the bounds of the set met exactly (rows
 * of [1, t, t^2] = value); 0 when the system is singular. */
static int fit(const double *ata, const double *aty, int count, const double (*rows)[3], const double *values, double *p)
{
    int n = 3 + count;
    double a[36] = { 0 }, b[6] = { 0 };
    for (int i = 0; i < 3; i++)
    {
        for (int k = 0; k < 3; k++)
            a[i * n + k] = 2 * ata[i * 3 + k];
        b[i] = 2 * aty[i];
    }
    for (int j = 0; j < count; j++)
        for (int k = 0; k < 3; k++)
        {
            a[(3 + j) * n + k] = rows[j][k];
            a[k * n + 3 + j] = rows[j][k];
        }
    for (int j = 0; j < count; j++)
        b[3 + j] = values[j];
    if (!solve(n, a, b))
        return 0;
    for (int k = 0; k < 3; k++)
        p[k] = b[k];
    return 1;
}

OptimizationResult *SolveQuadraticFit(const double *xData, const double *yData, int dataLength,
    double upperConst, double upperLinear, double upperQuad,
    double lowerConst, double lowerLinear, double lowerQuad,
    double xMin, double xMax)
{
    if (xData == NULL || yData == NULL || dataLength < 3 || !(xMax >= xMin))
        return NULL;
    double ata[9] = { 0 }, aty[3] = { 0 };
    for (int i = 0; i < dataLength; i++)
    {
        double t = xData[i] / SCALE, row[3] = { 1, t, t * t };
        for (int j = 0; j < 3; j++)
        {
            for (int k = 0; k < 3; k++)
                ata[j * 3 + k] += row[j] * row[k];
            aty[j] += row[j] * yData[i];
        }
    }
    /* Bound j: sign * (c + l t + q t^2) <= sign * limit at its point (sign 1 upper, -1 lower). */
    double rows[2 * POINTS][3], limits[2 * POINTS];
    int bounds = 0;
    for (int i = 0; i < POINTS; i++)
    {
        double x = xMin + (xMax - xMin) * i / (POINTS - 1), t = x / SCALE;
        for (int sign = 1; sign >= -1; sign -= 2)
        {
            rows[bounds][0] = 1; rows[bounds][1] = t; rows[bounds][2] = t * t;
            limits[bounds] = sign > 0 ? upperConst + upperLinear * x + upperQuad * x * x : lowerConst + lowerLinear * x + lowerQuad * x * x;
            bounds++;
        }
    }
    OptimizationResult *result = calloc(1, sizeof(OptimizationResult));
    if (result == NULL)
        return NULL;
    double best = INFINITY, p[3], chosenRows[3][3], chosenValues[3];
    int set[3];
    for (int count = 0; count <= 3; count++)
    {
        for (set[0] = 0; set[0] < (count > 0 ? bounds : 1); set[0]++)
            for (set[1] = count > 1 ? set[0] + 1 : 0; set[1] < (count > 1 ? bounds : 1); set[1]++)
                for (set[2] = count > 2 ? set[1] + 1 : 0; set[2] < (count > 2 ? bounds : 1); set[2]++)
                {
                    for (int j = 0; j < count; j++)
                    {
                        for (int k = 0; k < 3; k++)
                            chosenRows[j][k] = rows[set[j]][k];
                        chosenValues[j] = limits[set[j]];
                    }
                    if (!fit(ata, aty, count, chosenRows, chosenValues, p))
                        continue;
                    int feasible = 1;
                    for (int j = 0; j < bounds && feasible; j++)
                    {
                        double value = p[0] + p[1] * rows[j][1] + p[2] * rows[j][2];
                        feasible = (j % 2 == 0 ? value - limits[j] : limits[j] - value) <= 1e-9;
                    }
                    if (!feasible)
                        continue;
                    double sse = 0;
                    for (int i = 0; i < dataLength; i++)
                    {
                        double t = xData[i] / SCALE, r = yData[i] - (p[0] + p[1] * t + p[2] * t * t);
                        sse += r * r;
                    }
                    if (sse < best)
                    {
                        best = sse;
                        result->parameters[0] = p[0];
                        result->parameters[1] = p[1] / SCALE;
                        result->parameters[2] = p[2] / (SCALE * SCALE);
                        result->objective = sse;
                    }
                }
        /* The plain least squares is the optimum when it keeps the bounds. */
        if (count == 0 && best < INFINITY)
            break;
    }
    result->converged = best < INFINITY;
    return result;
}

void FreeOptimizationResult(OptimizationResult *result)
{
    free(result);
}

double EvaluateQuadratic(double x, double constant, double linear, double quadratic)
{
    return constant + linear * x + quadratic * x * x;
}
