using System;

namespace Sollevo.ProcessAssessmentTool
{
    static class Program
    {
        /// <summary>
        /// The context loads the assessments and runs the welcome form until the program ends.
        /// </summary>
        [STAThread]
        static void Main()
        {
            new Context();
        }
    }
}
