/*
 * Builds C# source that wraps a code fragment as the body of a static Calculate method, taking one
 * parameter of the given type and name and returning double?. It places this in a public class of
 * the given name. The source is compiled in memory against the running executable, and the
 * resulting MethodInfo is returned. Any compiler error stops the process with an exception.
 */
using System;
using System.Windows.Forms;
using System.CodeDom.Compiler;
using System.Reflection;

namespace Sollevo.ProcessAssessmentTool.Utilities
{
    class CodeProvider
    {
        public static MethodInfo CreateFormula(string className, string typeName, string objName, string code)
        {
            string mCode;
            Assembly mAssembly;
            Type mType;

            // Example: className F1, typeName Set, objName s and code return 1.0; give public
            // class F1 { public static double? Calculate(Set s) { return 1.0; } }. The fragment
            // must supply its own return statements.
            mCode = "using Sollevo.ProcessAssessmentTool.Engine;" +
                    "using Sollevo.ProcessAssessmentTool.Utilities;" +
                    "using System;" +
                    "public class " + className +
                    " {" +
                    "   public static double? Calculate(" + typeName + " " + objName + ") {" +
                           code +
                    "   }" +
                    "}";

            mAssembly = CompileToAssembly(mCode);
            // The class is generated outside any namespace, so its plain name finds it.
            mType = mAssembly.GetType(className);

            return mType.GetMethod("Calculate");
        }

        public static Assembly CompileToAssembly(string code)
        {
            CodeDomProvider mProvider;
            CompilerParameters mParams;
            CompilerResults mResults;

            mProvider = CodeDomProvider.CreateProvider("C#");
            // Referencing the running executable lets the generated using directives and parameter
            // types resolve against the engine's own types.
            mParams = new CompilerParameters(new string[] { Application.ExecutablePath });
            mParams.GenerateInMemory = true;
            mParams.GenerateExecutable = false;
            mResults = mProvider.CompileAssemblyFromSource(mParams, new string[] { code });
            mProvider.Dispose();

            // Warnings are passed over; only the first error is carried in the exception message.
            foreach (CompilerError mError in mResults.Errors)
                if (!mError.IsWarning)
                    throw new Exception(mError.ToString());

            return mResults.CompiledAssembly;
        }
    }
}
