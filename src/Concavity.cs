/*
 * Routes a station curve and its mirror through My.MoveCPs as a pair. The static
 * Concavity.concavity and the static apply of each class from ConcavityS1C1 to ConcavityS3C2 share
 * one body. Each copies both ref arguments into locals, passes the locals by ref to My.MoveCPs,
 * writes whatever the locals then hold back to the caller's variables, and returns true. The
 * classes differ only in parameter names, and their constructors and finalizers hold no code.
 */
using Rhino.Geometry;


namespace DorsaRex
{
    static class Concavity
    {
        /// <summary>
        /// Both curves come in by ref, so any curve My.MoveCPs leaves in the locals replaces the
        /// caller's; every path that completes returns true.
        /// </summary>
        public static bool concavity(ref BzrCrv ESstation1curve1, ref BzrCrv ESmirrorstation1curve1)
        {
            BzrCrv out_cur = ESstation1curve1;
            BzrCrv out_curMS = ESmirrorstation1curve1;
            My.MoveCPs(ref out_cur, ref out_curMS);
            ESstation1curve1 = out_cur;
            ESmirrorstation1curve1 = out_curMS;
            return true;
        }
    }

    class ConcavityS1C1
    {
        public ConcavityS1C1()
        {
        }

        ~ConcavityS1C1()
        {
        }

        /// <summary>
        /// apply is static, so callers use it through the class name and need no ConcavityS1C1
        /// instance.
        /// </summary>
        public static bool apply(ref BzrCrv ESstation1curve1, ref BzrCrv ESmirrorstation1curve1)
        {
            BzrCrv out_cur = ESstation1curve1;
            BzrCrv out_curMS = ESmirrorstation1curve1;

            My.MoveCPs(ref out_cur, ref out_curMS);

            ESstation1curve1 = out_cur;
            ESmirrorstation1curve1 = out_curMS;
            return true;
        }

    }

    class ConcavityS1C2
    {
        public ConcavityS1C2()
        {
        }

        ~ConcavityS1C2()
        {
        }

        /// <summary>
        /// It takes ESstation1curve2 first and its mirror second, the same order as every other
        /// apply here.
        /// </summary>
        public static bool apply(ref BzrCrv ESstation1curve2, ref BzrCrv ESmirrorstation1curve2)
        {
            BzrCrv out_cur = ESstation1curve2;

            BzrCrv out_curMS = ESmirrorstation1curve2;
            My.MoveCPs(ref out_cur, ref out_curMS);

            ESstation1curve2 = out_cur;
            ESmirrorstation1curve2 = out_curMS;
            return true;
        }
 
    }

    class ConcavityS2C1
    {
        public ConcavityS2C1()
        {
        }

        ~ConcavityS2C1()
        {
        }

        /// <summary>
        /// The MBS pair goes in curve first and mirror second, as the ES pairs do.
        /// </summary>
        public static bool apply(ref BzrCrv MBSstation1curve1, ref BzrCrv MBSmirrorstation1curve1)
        {
            BzrCrv out_cur = MBSstation1curve1;
            BzrCrv out_curMS = MBSmirrorstation1curve1;
            My.MoveCPs(ref out_cur, ref out_curMS);

            MBSstation1curve1 = out_cur;
            MBSmirrorstation1curve1 = out_curMS;
            return true;
        }

    }

    class ConcavityS2C2
    {
        public ConcavityS2C2()
        {
        }

        ~ConcavityS2C2()
        {
        }


        public static bool apply(ref BzrCrv MBSstation1curve2, ref BzrCrv MBSmirrorstation1curve2)
        {
            BzrCrv out_cur = MBSstation1curve2;
            BzrCrv out_curMS = MBSmirrorstation1curve2;
            My.MoveCPs(ref out_cur, ref out_curMS);
            MBSstation1curve2 = out_cur;
            MBSmirrorstation1curve2 = out_curMS;
            return true;
        }

    }


    class ConcavityS3C1
    {
        public ConcavityS3C1()
        {
        }

        ~ConcavityS3C1()
        {
        }

        /// <summary>
        /// The RS pair, here and in ConcavityS3C2, is handled exactly like the ES and MBS pairs.
        /// </summary>
        public static bool apply(ref BzrCrv RSstation1curve1, ref BzrCrv RSmirrorstation1curve1)
        {
            BzrCrv out_cur = RSstation1curve1;
            BzrCrv out_curMS = RSmirrorstation1curve1;
            My.MoveCPs(ref out_cur, ref out_curMS);

            RSstation1curve1 = out_cur;
            RSmirrorstation1curve1 = out_curMS;

            return true;
        }

    }

    class ConcavityS3C2
    {
        public ConcavityS3C2()
        {
        }

        ~ConcavityS3C2()
        {
        }


        public static bool apply(ref BzrCrv RSstation1curve2, ref BzrCrv RSmirrorstation1curve2)
        {
            BzrCrv out_cur = RSstation1curve2;
            BzrCrv out_curMS = RSmirrorstation1curve2;
            My.MoveCPs(ref out_cur, ref out_curMS);
            RSstation1curve2 = out_cur;
            RSmirrorstation1curve2 = out_curMS;

            return true;
        }

    }

}
