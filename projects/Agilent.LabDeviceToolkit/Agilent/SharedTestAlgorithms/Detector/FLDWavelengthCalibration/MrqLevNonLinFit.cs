using System;
using System.Collections.Generic;

namespace Agilent.SharedTestAlgorithms.Detector.FLDWavelengthCalibration
{
    // implementation of Levenberg-Marquardt algorithm
    // - adapted almost line-by-line from the example in "Numerical Recipes", chapter 15
    // - small adaptations are:
    //      * converted 2-based indices into zero-base index convention
    //      * fixed some typos
    // - further changes:
    //      * parametrised model function awareness added
    public class MrqLevNonLinFit
    {
        //#################################################
        // data

        // number of data points = mX.Length =  mY.Length = mSig.Length
        private int mDataLength;
        private double[] mDataX;
        private readonly double[] mDataY;
        private double[] mDataSig;

        // model relating y=F(x,a)
        private MLNLF_ModelFunc_PartDeriv mModelFunc;


        //#################################################
        // fit parameters

        // number of params in a vector (including currently fixed ones)
        private int mParamLength;

        // number of fitted parameters
        private int mParamLengthFit;

        // initial parameter value vector
        private double[] mA_Init;


        //#################################################
        // convergence criterion parameters, monitoring, progress

        // max iterations + ChiSquare-descent-step-count before giving up
        private int mIterCnt_Tot_Max;
        private int mIterCnt_ChiSqDescent_Max;
        private int mIterCnt_ChiSqDescent_Min;

        // ChiSquare delta -> epsilon stop threshold
        // - stop when |d_chiSq/chiSq_Old| <= mConv_ChiSq_Delta_Eps
        private double mConv_ChiSq_Delta_Eps;


        // stop mechanism: curvature matrix (d^2)Chi^2/d(a_i)/d(a_j) check threshold
        // - prior to solving the linear equation system, the algorithm checks, whether the pivot
        //   elements are reasonably large compared to the maximum of all diagonal elements
        //   of the curvature matrix prior to solving the linear equation system
        // - this variable is the largest value for the relative ratio this algorithm is willing
        //   to accept; values between 1e-10 and 0.1 typically recommended
        private const double mCurvaturePivotRatio_Min = 1e-14;
        private const double mCurvaturePivotRatio_Max = 0.1;

        // root-mean-Chi-square convergence threshold
        private double mConv_Chi_Thresh;

        // ChiSq change: minimum convergence epsilon value (to avoid user mis-settings)
        public const double mConv_ChiSq_Eps_Min = 0.0001;


        //#################################################
        // fit parameter restrictions
        // - fit / no fit flags
        // - lower / upper bounds

        private bool[] mA_FitFlag;

        // index map: storage for (i,j) -> (i*,j*) telling which element in (fitted) parameter vector mA[]
        // corresponds to (some) array element / function call argument index, i = 0 .. mParamLengthFit-1
        private int[] mA_FitMap;

        private double[] mA_BoundLo;
        private double[] mA_BoundHi;


        //#################################################
        // callback functions for debug / help / convenience / process automation

        private MLNLF_Monitor mCB_StartUp;
        private MLNLF_Monitor mCB_MonitorStep;
        private MLNLF_Monitor mCB_ParameterRestriction;
        private MLNLF_Monitor mCB_ConvergenceCheck;

        // single-step mode: break after every fit step
        public bool mSingleStepMode;


        //#################################################
        // progress analysis

        public enum StopConds
        {
            Clear = 0x0,
            Stop_Mask = 0xFFFF,

            StopConv_Mask = 0xFF,
            ChiSq_Delta_Eps = 0x1,
            Chi_Thresh = 0x2,
            ChiSq_Zero = 0x4,
            UserDef = 0x8,

            StopIterCnt_Mask = 0x3F00,

            MaxIter_Tot = 0x100,
            MaxIter_ChiDescent = 0x200,
            MaxIter_GradientSteps = 0x400,
            StopReg_Mask = 0x3FFF,

            StopIrreg_Mask = 0xC000,

            Params_Fixed = 0x4000,
            Err_Mask = unchecked((int)0xFFFF0000),
            Err_NoData = 0x10000,
            Err_DataMismatch = 0x20000,
            Err_NoParams = 0x40000,
            Err_ParamsMismatch = 0x80000,
            Err_NoModel = 0x100000
        }

        public const double mALambda_Start = 0.001;
        public const double mALambda_ChangeFactor = 10.0;

        private int mStopCond;
        private int mStopCond_User;
        private double mALambda;
        private double mChiSq_Trial;
        private double mChiSq;
        private double mChiSq_Old;
        private int mIterCnt_Tot;
        private int mIterCnt_ChiSqDescent;
        private int mIterCnt_GradientSteps;

        // extra exported internals for debug access in callback functions
        private double[] mA;
        private double[] mDA;
        private double[] mA_Trial;
        private double[] mdYdA;
        private double[,] mAlpha_Trial;
        private double[,] mAlpha;
        private double[] mBeta_Trial;
        private double[] mBeta;
        private double[,] mLinEqSolve_Mat;
        private double[,] mLinEqSolve_Vecs;
        private double[,] mCovar;

        // extra results made accessible for debug access in callback functions
        private double mChiSq_Change_Rel;
        private double mRootMeanChiSq;

        private int mIterCnt_GradientSteps_Max = 100;
        private double mCurvaturePivotRatio = 1e-10;


        //#################################################
        // constructor

        public MrqLevNonLinFit
        (
            double[] dataX,
            double[] dataY,
            double[] dataSig,

            MLNLF_ModelFunc_PartDeriv modelFunc,

            double[] A_Init,

            int iterCnt_Tot_Max,
            int iterCnt_ChiDescent_Max,
            int iterCnt_ChiDescent_Min,
            double chiSq_Delta_Eps,
            double chi_Thresh,

            bool[] A_FitFlag,
            double[] A_BoundLo,
            double[] A_BoundHi
        )
        {
            Reset();

            // check and copy arguments
            // NOTE: the copies are relevant to avoid unexpected changes at the fit formula parameter arguments, which are references,
            // and thereby could make confusion in callback functions by changing the basis data e.g. by calculating residues;
            // conversely, temporary optimisation changes in parameter values should stay private to this fit algorithm object !

            mDataLength = dataX.GetLength(0);

            int i;

            int dataLen = mDataLength;
            if (mDataLength <= 0)
            {
                dataLen = 1;
                mStopCond |= (int)StopConds.Err_NoData;
            }

            // Arrays are allocated with at least one element so that later loops and copies run
            // without exceptions; with no data, mDataLength stays 0 and the Err_NoData bit blocks
            // any fitting.
            mDataX = new double[dataLen];   // new to exit smoothly without exceptions even in data error cases
            mDataY = new double[dataLen];
            mDataSig = new double[dataLen];

            dataX.CopyTo(mDataX, 0);

            if (dataY.GetLength(0) == mDataLength)
            {
                dataY.CopyTo(mDataY, 0);
            }
            else
            {
                mStopCond |= (int)StopConds.Err_DataMismatch;
            }

            // A null dataSig means unit weights. Given sigmas are used as 1/sig^2, so a zero sigma
            // gives an infinite weight in ComputeTrialChiAlphaBeta.
            if (dataSig != null)
            {
                if (dataSig.GetLength(0) == mDataLength)
                {
                    dataSig.CopyTo(mDataSig, 0);
                }
                else
                {
                    mStopCond |= (int)StopConds.Err_DataMismatch;
                }
            }
            else
            {
                // if dataSig not available: set weights to 1.0
                for (i = 0; i < mDataLength; i++)
                {
                    mDataSig[i] = 1.0;
                }
            }


            // model function: mandatory
            if (modelFunc != null)
            {
                mModelFunc = modelFunc;
            }
            else
            {
                // The dummy model fills the gradient with zeros and returns 0, so later code can
                // call mModelFunc without a null check while Err_NoModel stops the fit.
                mModelFunc = ModelDummy;
                mStopCond |= (int)StopConds.Err_NoModel;
            }


            // initial parameters: mandatory
            mParamLength = A_Init.GetLength(0);
            int paramLen = mParamLength;
            if (mParamLength <= 0)
            {
                paramLen = 1;    // new to exit smoothly without exceptions even in data error cases
                mStopCond |= (int)StopConds.Err_NoParams;
            }

            mA_Init = new double[paramLen];  // new to exit smoothly without exceptions even in data error cases

            // mA starts as a copy of A_Init. The startup and restriction callbacks can change mA
            // without touching mA_Init.
            mA = new double[paramLen];      // introduced to enable pre-processing users to fiddle with initial params without side effects

            A_Init.CopyTo(mA_Init, 0);
            A_Init.CopyTo(mA, 0);


            // max iteration count
            mIterCnt_Tot_Max = iterCnt_Tot_Max;
            // At least one Chi^2 evaluation is always allowed, and the descent maximum is raised
            // to the minimum, so the limits never conflict.
            if (mIterCnt_Tot_Max < 1)
            {
                mIterCnt_Tot_Max = 1;
            }

            mIterCnt_ChiSqDescent_Max = iterCnt_ChiDescent_Max;
            mIterCnt_ChiSqDescent_Min = iterCnt_ChiDescent_Min;
            if (mIterCnt_ChiSqDescent_Min < 0)
            {
                mIterCnt_ChiSqDescent_Min = 0;
            }
            if (mIterCnt_ChiSqDescent_Max < mIterCnt_ChiSqDescent_Min)
            {
                mIterCnt_ChiSqDescent_Max = mIterCnt_ChiSqDescent_Min;
            }


            // convergence thresholds
            mConv_ChiSq_Delta_Eps = chiSq_Delta_Eps;
            // The relative Chi^2 change threshold is never allowed below mConv_ChiSq_Eps_Min. For
            // example, a requested 1e-6 becomes 0.0001.
            if (mConv_ChiSq_Delta_Eps < mConv_ChiSq_Eps_Min)
            {
                mConv_ChiSq_Delta_Eps = mConv_ChiSq_Eps_Min;
            }

            mConv_Chi_Thresh = chi_Thresh;
            if (mConv_Chi_Thresh < 0.0)
            {
                mConv_Chi_Thresh = 0.0;
            }


            // fit / no fit flags:
            // - optional argument
            // - missing parameter defaults to "fit all"
            // NOTE: FitMap refers to mA[]
            mA_FitFlag = new bool[paramLen];
            if (A_FitFlag != null)
            {
                // A length mismatch keeps the all-false default flags. That leaves mParamLengthFit
                // at 0 and also sets Params_Fixed next to the error bit.
                if (A_FitFlag.GetLength(0) != mParamLength)
                {
                    mStopCond |= (int)StopConds.Err_ParamsMismatch;
                }
                else
                {
                    A_FitFlag.CopyTo(mA_FitFlag, 0);
                }
            }
            else
            {
                for (i = 0; i < paramLen; i++)
                {
                    mA_FitFlag[i] = true;
                }
            }

            // derive index map and # of fitted parameters
            mA_FitMap = new int[paramLen];
            mParamLengthFit = 0;
            // mA_FitMap holds the full-vector indices of the fitted parameters, in ascending
            // order. For flags {T,F,T}, the map starts {0,2} and mParamLengthFit is 2. Entries
            // past mParamLengthFit stay 0 and are never read.
            for (i = 0; i < paramLen; i++)
            {
                if (mA_FitFlag[i])
                {
                    mA_FitMap[mParamLengthFit++] = i;
                }
            }
            int paramLenFit = mParamLengthFit;
            // With nothing to fit, the compact work arrays still get size 1 to avoid zero-sized
            // allocations. Params_Fixed is non-zero, so FitPerform never iterates.
            if (paramLenFit < 1)    // paramLen == 0 means "nothing to fit": avoid array size == 0 -> exception, change to paramLen = 1
            {
                paramLenFit = 1;
                mStopCond |= (int)StopConds.Params_Fixed;
            }


            // fit parameter bounds:
            // - optional arguments
            // - missing parameters default to +/-infinity
            // - parameters swapped if lo>hi
            mA_BoundLo = new double[paramLen];
            mA_BoundHi = new double[paramLen];
            if (A_BoundLo != null)
            {
                if (A_BoundLo.GetLength(0) != mParamLength)
                {
                    mStopCond |= (int)StopConds.Err_ParamsMismatch;
                }
                else
                {
                    A_BoundLo.CopyTo(mA_BoundLo, 0);
                }
            }
            else
            {
                for (i = 0; i < paramLen; i++)
                {
                    mA_BoundLo[i] = System.Double.MinValue;
                }
            }
            if (A_BoundHi != null)
            {
                if (A_BoundHi.GetLength(0) != mParamLength)
                {
                    mStopCond |= (int)StopConds.Err_ParamsMismatch;
                }
                else
                {
                    A_BoundHi.CopyTo(mA_BoundHi, 0);
                }
            }
            else
            {
                for (i = 0; i < paramLen; i++)
                {
                    mA_BoundHi[i] = System.Double.MaxValue;
                }
            }
            // When hi < lo, hi is raised to lo rather than the two being swapped, which pins the
            // parameter at lo.
            for (i = 0; i < paramLen; i++)
            {
                if (mA_BoundHi[i] < mA_BoundLo[i])
                {
                    mA_BoundHi[i] = mA_BoundLo[i];
                }
            }


            // allocate work space
            mDA = new double[paramLen];
            mA_Trial = new double[paramLen];
            mdYdA = new double[paramLen];
            // The Alpha, Beta and solver arrays use the compact fitted size. mDA, mA_Trial, mdYdA
            // and mCovar use the full parameter count, and mA_FitMap translates between the two.
            mAlpha_Trial = new double[paramLenFit, paramLenFit];
            mAlpha = new double[paramLenFit, paramLenFit];
            mBeta_Trial = new double[paramLenFit];
            mBeta = new double[paramLenFit];
            mLinEqSolve_Mat = new double[paramLenFit, paramLenFit];
            mLinEqSolve_Vecs = new double[paramLenFit, 1];
            mCovar = new double[paramLen, paramLen];


            // run startup code, done only once per constructor call (or iterated fit restart)
            // NOTE: there are two variants of the same code for calling it from
            // the constructors or calling it from the restart functions
            // - we found it more elegant to do it this way rather than calling
            // the restart functions inside the constructor,
            // in a sense of user-friendliness for object handling
            FitPrepare();
        }

        public void FitRestart(double[] A_Init)
        {
            // Reset clears stop flags, counters and lambda. Constructor error bits and the
            // all-fixed flag are kept, so a restart on an object whose constructor failed does
            // not iterate.
            int keepCond = mStopCond & ((int)StopConds.Err_Mask | (int)StopConds.Params_Fixed);
            Reset();
            mStopCond |= keepCond;

            // initial parameters: mandatory
            if (A_Init.GetLength(0) != mParamLength)
            {
                mStopCond |= (int)StopConds.Err_ParamsMismatch;
            }
            else
            {
                // The new start values go into mA_Init and mA. FitPrepare begins from mA.
                A_Init.CopyTo(mA_Init, 0);
                A_Init.CopyTo(mA, 0);
            }


            // run startup code, done only once per constructor call or iterated fit restart
            // NOTE: there are two variants of the same code for calling it from
            // the constructors or calling it from the restart functions
            // - we found it more elegant to do it this way rather than calling
            // the restart functions inside the constructor,
            // in a sense of user-friendliness for object handling
            FitPrepare();
        }

        private void Reset()
        {
            mALambda = mALambda_Start;

            mIterCnt_Tot = 0;
            mIterCnt_ChiSqDescent = 0;
            mIterCnt_GradientSteps = 0;

            mChiSq = 0.0;
            mChiSq_Trial = 0.0;
            mChiSq_Old = 0.0;
            mChiSq_Change_Rel = -1.0;
            mRootMeanChiSq = 0.0;

            mStopCond = 0;
            mStopCond_User = 0;
        }


        //#################################################
        // convergence path

        private void FitPrepare()
        {
            // test, whether constructor args are error-free, thus it's okay to go on;
            // if yes, initialise inter run curvature matrix Alpha and receiver vector Beta
            if ((mStopCond & (int)StopConds.Err_Mask) == 0)
            {
                int i, j;

                // Clamping works on mA_Trial, so the start vector passes through the same bounds
                // and restriction path as every later trial step.
                for (i = 0; i < mParamLength; i++)
                {
                    mA_Trial[i] = mA[i];
                }

                // check initial parameters
                ParamRangeValidate();

                for (i = 0; i < mParamLength; i++)
                {
                    mA[i] = mA_Trial[i];
                }

                // de-facto program start

                // user-defined prepare function allows for unusual fit function parameter restrictions,
                // e.g. Rayleigh peak sigma equality, or Gaussian peaks balanced to Voigt peaks
                // NOTE: doing this AFTER A[] range restrictions and boundary checks AND BEFORE ComputeTrialChiAlphaBeta() call
                // allows for extended use cases this way

                if (mCB_StartUp != null)
                {
                    mCB_StartUp(this);
                }

                // initial Chi^2 evaluation; yields exported Alpah and Beta matrices
                ComputeTrialChiAlphaBeta();

                // Setting mChiSq_Old to the starting Chi^2 makes the first FitPerform step compare
                // against the start point.
                mChiSq = mChiSq_Trial;
                mChiSq_Old = mChiSq_Trial;          // why the hack is this here? well, because of return paths...

                for (i = 0; i < mParamLengthFit; i++)
                {
                    for (j = 0; j < mParamLengthFit; j++)
                    {
                        mAlpha[i, j] = mAlpha_Trial[i, j];
                    }
                    mBeta[i] = mBeta_Trial[i];
                }
            }
        }

        // take args errors into account (already detected in previous run path)
        // and initial error conditions (detected in previous run path)
        // - ALambda init value
        // NOTE: this sets up all fit variables prior to single step or FitPerform() iterate calls



        // NOTE: callback is called here!
        private void ParamRangeValidate()
        {
            // Fixed parameters are never clamped. Only fitted ones are pulled back to their
            // bounds.
            for (int i = 0; i < mParamLength; i++)
            {
                if (mA_FitFlag[i])
                {
                    // this a fit parameter: set to bounds, if breached

                    if (mA_Trial[i] < mA_BoundLo[i])
                    {
                        mA_Trial[i] = mA_BoundLo[i];
                    }

                    if (mA_Trial[i] > mA_BoundHi[i])
                    {
                        mA_Trial[i] = mA_BoundHi[i];
                    }
                }
                // else: its not fit parameter, exclude from restriction
            }

            // The restriction callback sees and may change mA_Trial after clamping, so values it
            // writes are not bound-checked again.
            if (mCB_ParameterRestriction != null)
            {
                // NOTE: in contrast to earlier Fortran and NumRec code examples, we call parameter restriction code AFTER
                // range validation of bound parameters
                // - this has the advantage that we can step in with dependent parameters based on the standard parameters
                // - the draw-back is that, in rare cases, user's C# code will defy overall width restriction (produce negative FWHM)
                // and must therefore make sure that the dependent parameter functions don't produce negative results
                // - extra bounds for the dependent parameters can in principle be introduced... but likely they won't have a sensible need
                // and use cases, just more complexity

                mCB_ParameterRestriction(this);
            }
        }

        public void FitPerform()
        {
            int i, j;

            // The loop runs only while every stop bit is clear. Any error, limit, convergence or
            // user flag ends it, including bits left by the constructor.
            while (mStopCond == 0)
            {
                for (i = 0; i < mParamLengthFit; i++)
                {
                    // stepwise initialisation of array we're going to work on...
                    for (j = 0; j < mParamLengthFit; j++)
                    {
                        mLinEqSolve_Mat[i, j] = mAlpha[i, j];
                    }

                    // ... and step on the diagonal
                    // - see below for exceptions where mLinEqSolve_Mat content _IS_ going to be used
                    mLinEqSolve_Mat[i, i] = mAlpha[i, i] * (1.0 + mALambda);
                    mLinEqSolve_Vecs[i, 0] = mBeta[i];
                }


                // solver result (physical solution or gradient-only step)
                // stored in mL_EqSl_Vecs, when it's calculated actually;
                // note the early exit if mL_EqSl_Mat == 0.0 _AND_ the test for the tiny matrix element(s),
                // to avoid an exit of the complete fit, returns tested irrelevant for this step

                if (!GaussJordanSolver(mLinEqSolve_Mat, mLinEqSolve_Vecs, mCurvaturePivotRatio))
                {
                    // NOTE: fix e.g. for EPS-G44-109-C0
                    // original code confuses mL_EqSl_Vecs[] index and mAlpha[] matrix, ugly bug;
                    // corrected below, should work now; yet unclear, why mAlpha[i,i] == 0.0 as observed...
                    double maxSingularityThresh = 0.0;
                    // Fallback: each parameter takes a pure steepest-descent step of beta_i /
                    // (lambda * alpha_ii). Directions whose diagonal curvature is tiny relative to
                    // the largest diagonal get a zero step.
                    for (i = 0; i < mParamLengthFit; i++)
                    {
                        if (System.Math.Abs(mAlpha[i, i]) > maxSingularityThresh)
                        {
                            maxSingularityThresh = System.Math.Abs(mAlpha[i, i]);
                        }
                    }
                    // If every diagonal is zero, the reference becomes 1.0, so the comparison
                    // threshold is mCurvaturePivotRatio itself and no division by zero occurs.
                    if (maxSingularityThresh <= 0.0)
                    {
                        maxSingularityThresh = 1.0;
                    }

                    for (i = 0; i < mParamLengthFit; i++)
                    {
                        if (System.Math.Abs(mAlpha[i, i]) > mCurvaturePivotRatio * maxSingularityThresh)
                        {
                            mLinEqSolve_Vecs[i, 0] = mBeta[i] / (mALambda * mAlpha[i, i]);
                        }
                        else
                        {
                            mLinEqSolve_Vecs[i, 0] = 0.0;
                        }
                    }

                    mIterCnt_GradientSteps++;
                }

                // init extended array
                for (i = 0; i < mParamLength; i++)
                {
                    mDA[i] = 0.0;
                }

                // import solver result
                for (i = 0; i < mParamLengthFit; i++)
                {
                    mDA[mA_FitMap[i]] = mLinEqSolve_Vecs[i, 0];
                }

                // calculate trial parameter set, without change in mA
                for (i = 0; i < mParamLength; i++)
                {
                    mA_Trial[i] = mA[i] + mDA[i];
                }

                // check parameter constraints
                ParamRangeValidate();

                // single Chi^2 evaluation at trial location; set up Alpha and Beta trial matrices
                ComputeTrialChiAlphaBeta();
                mIterCnt_Tot++;
                // The root-mean Chi^2 is computed from the trial value on every step, whether the
                // step is accepted or not. Example: Chi^2 = 8 over 2 points gives 2.0.
                mRootMeanChiSq = System.Math.Sqrt(mChiSq_Trial / mDataLength);
                mChiSq_Change_Rel = -1.0;


                // accept or reject jump in parameter space to mA_Trial, change mALambda
                if (mChiSq_Trial < mChiSq_Old)
                {
                    mALambda /= mALambda_ChangeFactor;

                    mChiSq = mChiSq_Trial;
                    for (i = 0; i < mParamLength; i++)
                    {
                        mA[i] = mA_Trial[i];
                    }

                    for (i =
                        0; i < mParamLengthFit; i++)
                    {
                        for (j = 0; j < mParamLengthFit; j++)
                        {
                            mAlpha[i, j] = mAlpha_Trial[i, j];
                        }

                        mBeta[i] = mBeta_Trial[i];
                    }

                    mIterCnt_ChiSqDescent++;



                    // NOTE: in this original code location, we had the test for mChiSq_Old >= 0.0 to be made prior to the range test
                    // and place the range test for -eps..eps within the >= 0.0 part of the if-then-else statement;
                    // yet we found this a weakness as soon as a descent step yielded _exact_ zero Chi^2, moving us
                    // into a situation where the algorithm runs through sequence of takes no action entries and climbs
                    // to max iteration count failures unless the other, thresholds based tests kick in before...

                    // NOTE: this is a final decision: Chi^2 zero test following a descent step done
                    // and therefore guaranteeing no Inf or NaN arithmetic operations...
                    // but: as this is a change to original Numerical Recipes code, we added the extra
                    // "chiSq_Old > 0.0" test and introduced the new stop condition as disjoint mask bit fields
                    // - this extra test / condition bit is supposed to very rarely kick in only
                    if (mIterCnt_ChiSqDescent >= mIterCnt_ChiSqDescent_Min)
                    {
                        // The previous Chi^2 must be positive before dividing by it. Exact zero
                        // sets ChiSq_Zero instead, which avoids Inf/NaN and endless no-progress
                        // iterations.
                        if (mChiSq_Old > 0.0)
                        {
                            mChiSq_Change_Rel = System.Math.Abs(mChiSq - mChiSq_Old) / mChiSq_Old;
                            if (mChiSq_Change_Rel < mConv_ChiSq_Delta_Eps)
                            {
                                mStopCond |= (int)StopConds.ChiSq_Delta_Eps;
                            }
                        }
                        else
                        {
                            mStopCond |= (int)StopConds.ChiSq_Zero;
                        }


                        if (mRootMeanChiSq < mConv_Chi_Thresh)
                        {
                            mStopCond |= (int)StopConds.Chi_Thresh;
                        }
                    }

                    // mChiSq_Old is advanced only on accepted steps, so rejected trials are always
                    // compared to the best Chi^2 so far.
                    mChiSq_Old = mChiSq;
                }
                else
                {
                    mALambda *= mALambda_ChangeFactor;

                    // NOTE: we really need this! else it's bug (iteration stops at max)
                    mIterCnt_ChiSqDescent = 0;
                }


                // check convergence criteria
                if (mIterCnt_ChiSqDescent >= mIterCnt_ChiSqDescent_Max)
                {
                    mStopCond |= (int)StopConds.MaxIter_ChiDescent;
                }

                if (mIterCnt_Tot >= mIterCnt_Tot_Max)
                {
                    mStopCond |= (int)StopConds.MaxIter_Tot;
                }

                if (mIterCnt_GradientSteps >= mIterCnt_GradientSteps_Max)
                {
                    mStopCond |= (int)StopConds.MaxIter_GradientSteps;
                }


                // call custom convergence criteria implementation, can set stop conditions as well...
                mStopCond_User = 0;
                if (mCB_ConvergenceCheck != null)
                {
                    mCB_ConvergenceCheck(this);
                }
                if (mStopCond_User != 0)
                {
                    mStopCond |= (int)StopConds.UserDef;
                }

                // monitor + single step stop
                if (mCB_MonitorStep != null)
                {
                    mCB_MonitorStep(this);
                }
                // Single-step mode returns after one iteration with the stop bits intact. Calling
                // FitPerform again continues from the same state.
                if (mSingleStepMode)
                {
                    break;
                }
            }



            // pull value for Covar[] run construction
            if ((mStopCond & (int)StopConds.StopReg_Mask) != 0)
            {
                //set alpha[] to curvature-only matrix
                for (i = 0; i < mParamLengthFit; i++)
                {
                    for (j = 0; j < mParamLengthFit; j++)
                    {
                        mLinEqSolve_Mat[i, j] = mAlpha[i, j];
                    }
                }

                // invert matrix
                if (GaussJordanSolver(mLinEqSolve_Mat, mLinEqSolve_Vecs, mCurvaturePivotRatio))
                {
                    // export to covariance matrix set, only if inversion yields valid / usable result
                    CompactMatrixExpand(mLinEqSolve_Mat, mCovar, mA_FitMap);
                }
            }
        }


        //#################################################
        // trial: ChiSq, Alpha, Beta

        // zero Alpha_Trial, mBeta_Trial
        // for all data points i = 0 .. mDataLength-1:
        // - calculate "model" and its derivative per fit parameters at this data abscissa
        // - for the fit parameters, update alpha_trial and mBeta_Trial
        //      per weight = 1/sig_i^2 and residuum = model - data
        // update mChiSq_Trial per residuum^2*weight
        private void ComputeTrialChiAlphaBeta()
        {
            int i;

            // EXPENSIVE FUNCTION DE-FACTO:
            // - for each constructor call (or iterated search start command)
            // - for all subsequent iterations, if fit-step estimates are rejected as lower-Chi^2 fit

            // note: recently added correction to ensure function restart with zero'ed Alpha, Beta arrays
            int k = 0;
            // Only the lower triangle including the diagonal is cleared and accumulated. The
            // symmetrise loop at the end copies it into the upper triangle.
            for (i = 0; i < mParamLengthFit; i++)
            {
                for (k = 0; k <= i; k++)
                {
                    mAlpha_Trial[i, k] = 0.0;
                }
                mBeta_Trial[i] = 0.0;
            }
            mChiSq_Trial = 0.0;


            for (int curr_point = 0; curr_point < mDataLength; curr_point++)
            {
                // model function F(x,A) and its derivatives along the fit parameter space directions
                // NOTE: F() output is the 'model' variable, which is actually the model y, y = F(x,A)
                double dy_d_pi, sum, model;
                // The model writes all parameter derivatives into mdYdA. Only the entries for
                // fitted parameters are read through mA_FitMap.
                mModelFunc(mDataX[curr_point], out model, mdYdA, mA_Trial);


                // calculate residuum and weight
                double weight = 1.0 / (mDataSig[curr_point] * mDataSig[curr_point]);
                // The residual is data minus model. With that sign, Beta is the downhill
                // direction, so the solved step is added to mA.
                sum = mDataY[curr_point] - model;


                // for all fit parameters in fit function F(x,A); evaluate d F / d A_i
                for (i = 0; i < mParamLengthFit; i++)
                {
                    dy_d_pi = mdYdA[mA_FitMap[i]] * weight;
                    for (k = 0; k <= i; k++)
                    {
                        mAlpha_Trial[i, k] += dy_d_pi * mdYdA[mA_FitMap[k]];
                    }

                    mBeta_Trial[i] += sum * dy_d_pi;
                }

                // Chi^2 accumulate
                mChiSq_Trial += (sum * sum) * weight;
            }


            // symmetrise mAlpha_Trial
            for (i = 1; i < mParamLengthFit; i++)
            {
                for (k = 0; k < i; k++)
                {
                    mAlpha_Trial[k, i] = mAlpha_Trial[i, k];
                }
            }
        }


        //#################################################
        // data handling helper functions

        // auxiliary: for the covariance matrix output to outside world,
        // expand the parameter-space sized quadratic calculation matrix / compact curvature matrix
        // to array index space (including always-fixed parameters), with
        // fields set to zero for non-fitted parameters, i.e. their array elements (= parameter space indices)

        private void CompactMatrixExpand(double[,] matCompact, double[,] matExp, int[] idxMap)
        {
            int i = 0;
            int j;

            // The whole expanded matrix is cleared first, so rows and columns of fixed parameters
            // read as zero covariance.
            for (i = 0; i < mParamLength; i++)
            {
                for (j = 0; j < mParamLength; j++)
                {
                    matExp[i, j] = 0.0;
                }
            }

            for (i = 0; i < mParamLengthFit; i++)
            {
                for (j = 0; j < mParamLengthFit; j++)
                {
                    matExp[idxMap[i], idxMap[j]] = matCompact[i, j];
                }
            }
        }


        //#################################################
        // model dummy function (parameter-less zero constant function)

        private void ModelDummy(double x, out double yModel, double[] dYdA, double[] A)
        {
            yModel = 0.0;  // F(x,A); "y", "yOut", aka, "model"

            // NOTE: NULL == argument is indicating an interface for failed instance creation paths

            // init gradient array to zero: dY(x,A)/dA_i
            for (int i = 0; i < dYdA.GetLength(0); i++)
            {
                dYdA[i] = 0.0;
            }
        }


        //#################################################
        // progress messages for user dialogs in case of breached iteration

        public List<string> GetMsg()
        {
            // NOTE: as result, decided to go with a variable length string list, to make
            // perfect use of the Single Responsibility Principle (SRP)
            List<string>    messages = new List<string>();

            // NOTE: property of this Information Hiding (IH) achievement is that the message
            // resulting to the UI is no longer tightly coupled.
            // The user can e.g. choose to present the information in a simple text box,
            // in a list box, or using some separate template-stringholder defned outside the class exclusively
            // as required in a current user application environment etc.


            // NOTE: when adding / removing conditions, keep in mind to have LSB bit set
            // for each condition flag !! e.g. consider the "convergence tested positive" as condition and don't increment by "1"

            StopConds   t = StopConds.Clear;

            int     t_ = 0x1;
            // Each of the low 30 bits is isolated and matched against single-bit enum values.
            // Every stop condition is a single bit, so each set flag yields its own message.
            for (int i = 0; i < 30; i++)
            {
                // always initialise t first
                t = (StopConds)(mStopCond & t_);
                t_ <<= 1;

                switch (t)
                {
                    case StopConds.ChiSq_Delta_Eps:
                        messages.Add("Rel. Chi-Square change below threshold.");
                        break;
                        
                    case StopConds.Chi_Thresh:
                        messages.Add("Root-Mean-Chi-Square below threshold.");
                        break;
                        
                    case StopConds.ChiSq_Zero:
                        messages.Add("Chi-Square zero.");
                        break;

                    case StopConds.MaxIter_Tot:
                        messages.Add("Max. iter. count of Chi-Square evaluations reached.");
                        break;
                        
                    case StopConds.MaxIter_ChiDescent:
                        messages.Add("Max. iter. count of Chi-Square descent steps reached.");
                        break;

                    case StopConds.MaxIter_GradientSteps:
                        messages.Add("Max. iter. count of pure gradient steps reached.");
                        break;


                    case StopConds.UserDef:
                        messages.Add("User-defined stop criterion hit.");
                        break;
                        
                        

                    case StopConds.Params_Fixed:
                        messages.Add("All parameters are fixed.");
                        break;


                        
                    case StopConds.Err_NoData:
                        messages.Add("Error: data array length 0.");
                        break;
                        
                    case StopConds.Err_DataMismatch:
                        messages.Add("Error: data arrays length mismatch.");
                        break;

                    case StopConds.Err_NoParams:
                        messages.Add("Error: parameter array length 0."); 
                        break;
                        
                    case StopConds.Err_ParamsMismatch:
                        messages.Add("Error: parameter arrays length mismatch.");
                        break;
                        
                    case StopConds.Err_NoModel:
                        messages.Add("Error: no model function defined.");
                        break;
                }
            }

            // An empty list is never returned. With no stop bits set, one empty string is returned
            // instead.
            if (messages.Count < 1)
            {
                messages.Add("");
            }
            
            return  messages;
        }

        #region PropertiesForCapiFunctionCalls

        public int DataLength
        {
            get { return mDataLength; }
        }
        public double[] DataX
        {
            // The getters return copies, so callers cannot change the fit state through them.
            // A_Trial and Covar return the live arrays.
            get { return (double[])mDataX.Clone(); }
        }
        public double[] DataY
        {
            get { return (double[])mDataY.Clone(); }
        }
        public double[] DataSig
        {
            get { return (double[])mDataSig.Clone(); }
        }

        public MLNLF_ModelFunc_PartDeriv ModelFunc
        {
            get { return mModelFunc; }
        }

        public int ParamLength
        {
            get { return mParamLength; }
        }
        public int ParamLengthFit
        {
            get { return mParamLengthFit; }
        }
        public double[] A_Init
        {
            get { return (double[])mA_Init.Clone(); }
        }

        public int IterCnt_Tot_Max
        {
            get { return mIterCnt_Tot_Max; }
        }
        public int IterCnt_ChiSqDescent_Max
        {
            get { return mIterCnt_ChiSqDescent_Max; }
        }
        public int IterCnt_ChipDescent_Min
        {
            get { return mIterCnt_ChiSqDescent_Min; }
        }
        public int IterCnt_GradientSteps_Max
        {
            get { return mIterCnt_GradientSteps_Max; }
            set
            {
                mIterCnt_GradientSteps_Max = value;
                if (mIterCnt_GradientSteps_Max < 0)
                    mIterCnt_GradientSteps_Max = 0;
            }
        }

        public double Conv_ChiSq_Delta_Eps
        {
            get { return mConv_ChiSq_Delta_Eps; }
        }
        public double CurvaturePivotRatio
        {
            get { return mCurvaturePivotRatio; }
            set
            {
                // keep it in range
                mCurvaturePivotRatio = value;
                if (mCurvaturePivotRatio < mCurvaturePivotRatio_Min)
                    mCurvaturePivotRatio = mCurvaturePivotRatio_Min;
                if (mCurvaturePivotRatio > mCurvaturePivotRatio_Max)
                    mCurvaturePivotRatio = mCurvaturePivotRatio_Max;
            }
        }
        public double Conv_Chi_Thresh
        {
            get { return mConv_Chi_Thresh; }
        }

        public bool[] A_FitFlag
        {
            get { return (bool[])mA_FitFlag.Clone(); }
        }
        public double[] A_BoundLo
        {
            get { return (double[])mA_BoundLo.Clone(); }
        }
        public double[] A_BoundHi
        {
            get { return (double[])mA_BoundHi.Clone(); }
        }

        public MLNLF_Monitor CB_StartUp
        {
            get { return mCB_StartUp; }
            set { mCB_StartUp = value; }
        }
        public MLNLF_Monitor CB_MonitorStep
        {
            get { return mCB_MonitorStep; }
            set { mCB_MonitorStep = value; }
        }
        public MLNLF_Monitor CB_ParameterRestriction
        {
            get { return mCB_ParameterRestriction; }
            set { mCB_ParameterRestriction = value; }
        }
        public MLNLF_Monitor CB_ConvergenceCheck
        {
            get { return mCB_ConvergenceCheck; }
            set { mCB_ConvergenceCheck = value; }
        }

        public bool SingleStepMode
        {
            get { return mSingleStepMode; }
            set { mSingleStepMode = value; }
        }

        public int StopCondHit
        {
            get { return mStopCond; }
        }
        public int StopCondHit_User
        {
            get { return mStopCond_User; }
            set { mStopCond_User = value; }
        }
        public double ALambda
        {
            get { return mALambda; }
        }
        public double ChiSq_Trial
        {
            get { return mChiSq_Trial; }
        }
        public double ChiSq
        {
            get { return mChiSq; }
        }
        public double ChiSq_Old
        {
            get { return mChiSq_Old; }
        }
        public double IterCnt_Tot
        {
            get { return mIterCnt_Tot; }
        }
        public int IterCnt_ChiSqDescent
        {
            get { return mIterCnt_ChiSqDescent; }
        }
        public int IterCnt_GradientSteps
        {
            get { return mIterCnt_GradientSteps; }
        }

        public double[] A
        {
            get { return (double[])mA.Clone(); }
        }
        public double[] DA
        {
            get { return (double[])mDA.Clone(); }
        }
        public double[] A_Trial
        {
            get { return mA_Trial; }
        }
        public double[] dYdA
        {
            get { return (double[])mdYdA.Clone(); }
        }
        public double[,] Alpha_Trial
        {
            get { return (double[,])mAlpha_Trial.Clone(); }
        }
        public double[,] Alpha
        {
            get { return (double[,])mAlpha.Clone(); }
        }
        public double[] Beta_Trial
        {
            get { return (double[])mBeta_Trial.Clone(); }
        }
        public double[] Beta
        {
            get { return (double[])mBeta.Clone(); }
        }
        public double[,] Covar
        {
            get { return mCovar; }
        }

        public double ChiSq_Change_Rel
        {
            get { return mChiSq_Change_Rel; }
        }
        public double RootMeanChiSq
        {
            get { return mRootMeanChiSq; }
        }
        #endregion

        #region LinearAlgebra
        // -----------------------------------------------------------

        // NOTE: functions are all specific, but comments tell when you should extract them into a common helper class

        // G.J. solver for Ax = b, with A = A^T, x, b nx1, where matrix A is not singular
        // - undo row and column swapping (for singularity removal during LR decomposition) at the end
        // - matrix B: extra vectors supported

        // NOTE: returns "bool" as function feedback as well, but "true" for solvable and "false" for singular situations
        public bool GaussJordanSolver(double[,] A, double[,] B, double relSingularityThresh)
        {
            // NOTE: internally reject div/0 cases such that the algorithm can be used
            // in the Levenberg-Marquardt non-linear fit algorithm without worrying
            // about solver robustness...


            // ---------------------------
            // matrix dimensions
            int n = A.GetLength(0);
            int mB = B.GetLength(1);

            if (n != A.GetLength(1))
            {
                throw new MLNLF_Exception(
                    "GaussJordanSolver: matrix A not quadratic");
            }
            if (n != B.GetLength(0))
            {
                throw new MLNLF_Exception(
                    "GaussJordanSolver: matrix A, B do not match in row number");
            }


            // ---------------------------
            // allocate work space

            bool[] index_c_used = new bool[n];
            int[] index_r = new int[n];
            int[] index_c = new int[n];

            int row_pivot;
            int col_best;
            double pivot_inv;

            double best_pivot_val;
            double pivot_val;
            double pivot_inv_elemt_interest;


            // ---------------------------
            // main loop

            // return feedback: solvable unless a singular situation is detected
            bool relSingularitySolver_ret_val = true;


            // Inside the solver the ratio is clamped to 1e-10..0.1, which is narrower at the low
            // end than the 1e-14 minimum accepted by the CurvaturePivotRatio setter.
            if (relSingularityThresh < 1e-10)
                relSingularityThresh = 1e-10;
            if (relSingularityThresh > mCurvaturePivotRatio_Max)
                relSingularityThresh = mCurvaturePivotRatio_Max;

            double maxSingularityThresh = 0.0;

            // Full pivoting: the largest remaining element among unused rows and columns is
            // picked. Only a pivot above the threshold, set from the first pivot, is accepted;
            // otherwise the matrix is reported singular.
            for (int outer_loop_i = 0; outer_loop_i < n; outer_loop_i++)
            {
                // search for pivot matrix element...
                best_pivot_val = maxSingularityThresh;

                row_pivot = -1;
                col_best = -1;

                for (int search_row_i = 0; search_row_i < n; search_row_i++)
                {
                    if (index_c_used[search_row_i] == false)
                    {
                        for (int search_col_i = 0; search_col_i < n; search_col_i++)
                        {
                            if (index_c_used[search_col_i] == false)
                            {
                                if (System.Math.Abs(A[search_row_i, search_col_i]) > best_pivot_val)
                                {
                                    best_pivot_val = System.Math.Abs(A[search_row_i, search_col_i]);
                                    // The names here are swapped: col_best holds the row index and
                                    // row_pivot holds the column index of the chosen element.
                                    col_best = search_row_i;
                                    row_pivot = search_col_i;
                                }
                            }
                        }
                    }
                }

                // row_pivot equal to -1 means that no usable pivot element is left:
                // solution is singular, exit and inform calling function!
                if (row_pivot == -1)
                {
                    // reject solution, return feedback...
                    relSingularitySolver_ret_val = false;
                    break;
                }


                // The first pivot is the overall largest element, so later pivots must exceed
                // ratio times that value. Example: first pivot 50 with ratio 1e-10 gives a limit
                // of 5e-9.
                if (outer_loop_i == 0)
                {
                    maxSingularityThresh = relSingularityThresh * best_pivot_val;
                }


                // store pivot position, mark columns so that nothing starts doing awkward stuff thereupon...
                index_c_used[row_pivot] = true;
                index_r[outer_loop_i] = col_best;
                index_c[outer_loop_i] = row_pivot;


                // pivoting: swap columns and rows to ensure pivot stays in the diagonal; accumulate in index_c[]
                // which are inverted again during end of run
                MatOp_RowSwap(A, row_pivot, col_best);
                MatOp_RowSwap(B, row_pivot, col_best);


                // pivot elements invert; divisions prevented by if statement before 
                pivot_val = A[row_pivot, row_pivot];
                // Setting the diagonal to 1 before scaling makes the row hold the inverse column
                // in place, so A ends as its own inverse.
                A[row_pivot, row_pivot] = 1.0;
                pivot_inv = (System.Math.Abs(pivot_val) > 0.0) ? ((1.0) / pivot_val) : 1e+300;


                // updating matrix elements:

                // its usefull to have the result matrix for Ax=b wise vector quantities in consecutive vector lines!
                //      A         x             b                            AC        XI              BI

                // columns 0..n-1: A
                // columns n..n+mB-1: init with matrix B or mB-appended unit matrix
                //      [ a00 a01 .. a0(n-1) ]  [ x00   ... x0(mB-1)   ]  [ b00    .. b0(mB-1)    ]
                //      [ a10 a11 .. a1(n-1) ]  [ x10   ... x1(mB-1)   ]  [ b10    .. b1(mB-1)    ]
                //      [ ........            ]  [ ........          ]  [ .......                ]
                //      [ an0 an1 .. an(n-1) ]  [ xn0   ... xn(mB-1)   ]  [ bn0    .. bn(mB-1)    ]

                // normalise pivot row by row-multiplying AND eliminate pivot element column
                // for all rows _but_ for pivot row index; this turns A step by step
                // into the unit matrix and B into the solution x
                MatOp_RowMult(A, row_pivot, pivot_inv);
                MatOp_RowMult(B, row_pivot, pivot_inv);


                // step through matrix rows (A) and "b/x-formula" matrix rows (B)...

                // C# note: we changed the order of these loops; rows are now processed in sequence
                // C# performance gain: local vars locked in inner-most loop, not reloaded; thus LR swapping possible
                for (int row_i_noPivotRow = 0; row_i_noPivotRow < n; row_i_noPivotRow++)
                {
                    if (row_i_noPivotRow != row_pivot)
                    {
                        pivot_inv_elemt_interest = A[row_i_noPivotRow, row_pivot];
                        // The column entry is zeroed before elimination so the same in-place
                        // inverse build-up happens in the non-pivot rows.
                        A[row_i_noPivotRow, row_pivot] = 0.0;
                        MatOp_RowSuperpose(A, row_i_noPivotRow, row_pivot, -(pivot_inv_elemt_interest));
                        MatOp_RowSuperpose(B, row_i_noPivotRow, row_pivot, -(pivot_inv_elemt_interest));
                    }
                }

            }   // for (outer_loop_i...)


            // only if singularity == false: undo column permutation row-wise
            if (relSingularitySolver_ret_val)
            {
                // The recorded swaps are undone in reverse order as column swaps, which turns the
                // permuted in-place inverse back into A^-1.
                for (int col_i = n - 1; col_i >= 0; col_i--)
                {
                    MatOp_ColSwap(A, index_r[col_i], index_c[col_i]);
                }
            }


            return relSingularitySolver_ret_val;
        }

        private void MatOp_RowSwap(double[,] mat1, int row1, int row2)
        {
            // does what it says: swaps rows indexed row1 and row2 in matrix "mat1"
            int r_i = mat1.GetLength(0);

            // All row and column helpers throw MLNLF_Exception on out-of-range indices instead of
            // ignoring them, and swapping an index with itself does nothing.
            if (0 <= row1 && row1 < r_i && 0 <= row2 && row2 < r_i)
            {
                if (row1 != row2)
                {
                    int c_i = mat1.GetLength(1);
                    double elemSwap;

                    for (int i = 0; i < c_i; i++)
                    {
                        elemSwap = mat1[row1, i];
                        mat1[row1, i] = mat1[row2, i];
                        mat1[row2, i] = elemSwap;
                    }
                }
            }
            else
            {
                throw new MLNLF_Exception(
                    "MatOp_RowSwap: indices out of range");
            }
        }

        private void MatOp_ColSwap(double[,] mat1, int col1, int col2)
        {
            // does what it says: swaps columns indexed col1 and col2 in matrix "mat1"
            int c_i = mat1.GetLength(1);

            if (0 <= col1 && col1 < c_i && 0 <= col2 && col2 < c_i)
            {
                if (col1 != col2)
                {
                    int r_i = mat1.GetLength(0);
                    double elemSwap;

                    for (int i = 0; i < r_i; i++)
                    {
                        elemSwap = mat1[i, col1];
                        mat1[i, col1] = mat1[i, col2];
                        mat1[i, col2] = elemSwap;
                    }
                }
            }
            else
            {
                throw new MLNLF_Exception(
                    "MatOp_ColSwap: indices out of range");
            }
        }

        private void MatOp_RowMult(double[,] mat1, int row1, double factor1)
        {
            // does what it says: multiplies each elem in a row with a constant factor
            int r_i = mat1.GetLength(0);

            if (0 <= row1 && row1 < r_i)
            {
                int c_i = mat1.GetLength(1);
                for (int i = 0; i < c_i; i++)
                {
                    mat1[row1, i] *= factor1;
                }
            }
            else
            {
                throw new MLNLF_Exception(
                    "MatOp_RowMult: indices out of range");
            }
        }

        private void MatOp_RowSuperpose(double[,] mat1, int row1, int row2, double factor2)
        {
            // does what it says: adds all elements from row2 multiplied by factor2 to the elements in row1
            int r_i = mat1.GetLength(0);

            if (0 <= row1 && row1 < r_i && 0 <= row2 && row2 < r_i)
            {
                int c_i = mat1.GetLength(1);
                for (int i = 0; i < c_i; i++)
                {
                    mat1[row1, i] += mat1[row2, i] * factor2;
                }
            }
            else
            {
                throw new MLNLF_Exception(
                    "MatOp_RowSuperpose: indices out of range");
            }
        }

        #endregion
    }
}
