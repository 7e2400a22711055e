/*
 * Loads this assembly's own tests into an NUnit runner and runs them all with no filter and no
 * listener. It then walks the result tree, printing each failed leaf before the totals, and exits
 * with 1 when any test failed, else 0.
 */
using System;
using System.Collections.Generic;
using NUnit.Framework.Api;
using NUnit.Framework.Interfaces;
using NUnit.Framework.Internal;

namespace Sollevo.ProcessAssessmentTool.Tests
{
    /// <summary>
    /// Runs every test of this exe in-process and prints "N passed, N failed".
    /// </summary>
    static class TestProgram
    {
        [STAThread]
        static int Main()
        {
            var runner = new NUnitTestAssemblyRunner(new DefaultTestAssemblyBuilder());
            runner.Load(typeof(TestProgram).Assembly, new Dictionary<string, object>());
            // Run returns the root suite result, whose pass and fail counts cover every descendant
            // test.
            ITestResult result = runner.Run(TestListener.NULL, TestFilter.Empty);
            Report(result);
            Console.WriteLine("{0} passed, {1} failed", result.PassCount, result.FailCount);
            return result.FailCount > 0 ? 1 : 0;
        }

        static void Report(ITestResult result)
        {
            // Only leaves are printed, since a suite is marked failed when a child fails and would
            // otherwise repeat its children's failures.
            if (result.HasChildren)
                foreach (ITestResult child in result.Children)
                    Report(child);
            else if (result.ResultState.Status == TestStatus.Failed)
                Console.WriteLine("FAILED {0}: {1}\n{2}\n{3}", result.FullName, result.Message, result.StackTrace, result.Output);
        }
    }
}
