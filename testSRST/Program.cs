/*
 * Runs each reference-system and transform test in turn; the systems returned by the first three
 * calls are discarded, not checked or passed on.
 */
namespace testSRST
{
    class Program
    {
        static void Main(string[] args)
        {
            testSRSJtsk.createJTSK_2065();

            testSRSEquirectangularProj.createProjection_32662();
            testSRSEquirectangularProj.createGeogCS_4326();

            testJsonSRS.testMe();
            testXamlSRS.testMe();


            testXamlTransform.testMe();
            testJsonTransform.testMe();
        }

    }

}
