/*
 * Evaluates a user-supplied C# formula at run time. It rewrites bare Math member names into
 * qualified calls, wraps the text as a member of a generated ExpressionEvaluator.Calculator class,
 * compiles that class in memory and invokes its Calculate method by reflection. The steps share
 * static state: GetMathMemberNames fills the map that RefineEvaluationString reads, and BuildClass
 * writes the _source buffer that CompileAssembly reads. They must therefore run in that order, and
 * overlapping calls would interfere. A certificate policy class here accepts a certificate only
 * when no problem code is reported.
 */
using System;
using System.Linq;
using System.Text;
using System.Reflection;
using System.CodeDom.Compiler;
using System.CodeDom;
using System.Collections;
using System.IO;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using System.Net;
using System.Net.Security;
using System.Security.Cryptography.X509Certificates;
namespace UAV
{
    static class CodeGen
    {
        /// <summary>
        /// Receives every public Math member name, one entry per overload, and is appended to again
        /// on every GetMathMemberNames call.
        /// </summary>
        private static ArrayList _mathMembers = new ArrayList();
        /// <summary>
        /// Maps each upper-cased member name to its real spelling, e.g. "SQRT" to "Sqrt", so
        /// RefineEvaluationString can match names without regard to case.
        /// </summary>
        private static Hashtable _mathMembersMap = new Hashtable();
        /// <summary>
        /// Holds the C# source from the latest BuildClass call; BuildClass replaces the instance
        /// each time.
        /// </summary>
        private static StringBuilder _source = new StringBuilder();
        /// <summary> 
        /// Runs the expression codegen and returns the result of the expression computation.
        /// </summary>
        public static object runCode(string code)
        {

            // Stays null when compilation fails; on success RunCode's string result is returned
            // instead, which is empty on a runtime failure, so callers can tell the two cases
            // apart.
            object eval = null;
            // The map must be filled before refinement, otherwise no name would be qualified.
            GetMathMemberNames();
            string eval_string = RefineEvaluationString(code);
            BuildClass(eval_string);
            // Compiles the _source text just written by BuildClass; CompileCode yields null
            // whenever any diagnostic is reported.
            CompilerResults res = CompileAssembly();
            Console.WriteLine("...........................\r\n");
            Console.WriteLine(_source.ToString());
            if (res != null && res.CompiledAssembly != null)
            {
                eval = RunCode(res);
            }

            return eval;
        }
        public static CodeDomProvider CreateCompiler()
        {
            CodeDomProvider compiler = CodeDomProvider.CreateProvider("CSharp");
            return compiler;
        }
        public static CompilerParameters CreateCompilerParameters()
        {
            CompilerParameters cp = new CompilerParameters();
            // "/target:library" together with GenerateExecutable false produces a DLL with no
            // entry point, so the formula needs no Main method.
            cp.CompilerOptions = "/target:library /optimize";
            cp.GenerateExecutable = false; //GenerateExecutable define the assembly runable.do not generate EXE file
            // Keeps the assembly in memory so RunCode reaches it through CompiledAssembly without
            // a file path.
            cp.GenerateInMemory = true;
            cp.IncludeDebugInformation = false;
            cp.ReferencedAssemblies.Add("mscorlib.dll");
            cp.ReferencedAssemblies.Add("System.dll");
            cp.ReferencedAssemblies.Add("System.Windows.Forms.dll");
            // The formula's "using UAV" (and the MAVLink class) resolve from this assembly.
            cp.ReferencedAssemblies.Add(typeof(CodeGen).Assembly.Location);
            return cp;
        }
        public static CompilerResults CompileCode(CodeDomProvider compiler, CompilerParameters parms, string source)
        {

            CompilerResults results = compiler.CompileAssemblyFromSource(parms, new string[] { source });
            // Errors also carries warnings, so a formula that compiles with only a warning is
            // still treated as failed and null is returned.
            if (results.Errors.Count > 0)
            {
                foreach (CompilerError CompErr in results.Errors)
                {
                    Console.WriteLine("Compile Error:" + CompErr.ErrorText);
                }
                return null;
            }
            else
            {
                return results;
            }
        }
        public static string RefineEvaluationString(string eval)
        {
            //build a new evaluation expression using the Math functions if needed
            Regex letterRegex = new Regex("[a-zA-Z_]+"); //find all alphabetic words
            ArrayList seen = new ArrayList();
            MatchCollection matches = letterRegex.Matches(eval);
            foreach (Match match in matches)
            {
                // The lookup upper-cases the word, so "sin", "SIN" and "Sin" all map to "Sin".
                bool isMathFunction = _mathMembersMap[match.Value.ToUpper()] != null;
                // seen compares case-sensitively, so "sin" and "SIN" are each replaced once. A
                // repeat of the same spelling is skipped because the first Regex.Replace already
                // rewrote every occurrence.
                if (!seen.Contains(match.Value) && (isMathFunction))
                {
                    // The lookbehind skips words preceded by a letter, digit, underscore or dot,
                    // so an existing "Math.Sin" stays as it is, and \b requires the word to end
                    // there. Example: "sqrt(x)+pi" becomes "Math.Sqrt(x)+Math.PI". Digits end a
                    // regex match, so in "log10(x)" the word "log" is found, but "log\b" fails
                    // before the "1" and the text is unchanged.
                    eval = Regex.Replace(eval, @"(?<![\w.])" + match.Value + @"\b", "Math." + _mathMembersMap[match.Value.ToUpper()]);
                }
                seen.Add(match.Value);
            }
            return eval;
        }
        public static CompilerResults CompileAssembly()
        {
            CodeDomProvider compiler = CreateCompiler();
            CompilerParameters cp = CreateCompilerParameters();
            CompilerResults results = CompileCode(compiler, cp, _source.ToString());
            return results;
        }
        public static void GetMathMemberNames()
        {
            //use reflection to find all the members on Math class we need to know what they are
            //  to add the shortcut Math references above (Math.Sin() etc.)
            Assembly system_assembly = Assembly.GetAssembly(typeof(Math));
            try
            {
                if (system_assembly != null)
                {
                    // Only the first module of the assembly holding Math is scanned, and the type
                    // is picked by its simple name "Math".
                    Module[] m = system_assembly.GetModules(false);
                    Type[] types = m[0].GetTypes();
                    foreach (Type t in types)
                    {
                        if (t.Name == "Math")
                        {
                            // GetMembers returns public members including overloads, so a name
                            // such as "Max" is added to _mathMembers several times while the map
                            // keeps one entry.
                            MemberInfo[] mi = t.GetMembers();
                            foreach (MemberInfo miMbr in mi)
                            {
                                _mathMembers.Add(miMbr.Name);
                                _mathMembersMap[miMbr.Name.ToUpper()] = miMbr.Name;
                            }
                        }
                    }
                }
            }
            catch (Exception e)
            {
                // Failures are only written to the console; the map keeps whatever was gathered
                // before the exception.
                Console.WriteLine("Error:  An exception occurred while executing the script {0}", e);
            }
        }
        public static string RunCode(CompilerResults results)
        {
            Assembly a = results.CompiledAssembly;
            try
            {
                if (a != null)
                {
                    // Creates the generated class through its public default constructor.
                    object ps = a.CreateInstance("ExpressionEvaluator.Calculator");


                    Module[] m = a.GetModules(false);
                    Type[] types = m[0].GetTypes();
                    // The first public method named Calculate on any type is invoked with no
                    // arguments, so the formula must declare a parameterless public Calculate. Its
                    // return value is converted with ToString.
                    foreach (Type t in types)
                    {
                        MethodInfo[] methodInfo = t.GetMethods();
                        foreach (MethodInfo mInfo in methodInfo)
                        {
                            if (mInfo.Name == "Calculate")
                            {
                                // A null return makes ToString throw, and a Calculate with
                                // parameters makes Invoke throw; the catch below turns either case
                                // into an empty-string result.
                                object answer = mInfo.Invoke(ps, null);
                                return answer.ToString();
                            }
                        }

                    }
                }
            }
            catch (Exception e)
            {
                Console.WriteLine("Error:  An exception occurred while executing the script {0}", e);
            }
            // Also reached when no method named Calculate exists.
            return "";
        }
        public static CodeMemberField FieldVariable(string fieldName, string typeName, MemberAttributes accessLevel)
        {
            // The string type name goes into the source as given and is checked only by the
            // compiler; the overload below takes a resolved Type.
            CodeMemberField field = new CodeMemberField(typeName, fieldName);
            field.Attributes = accessLevel;
            return field;
        }
        public static CodeMemberField FieldVariable(string fieldName, Type type, MemberAttributes accessLevel)
        {
            CodeMemberField field = new CodeMemberField(type, fieldName);
            field.Attributes = accessLevel;
            return field;
        }
        public static CodeMemberProperty MakeProperty(string propertyName, string internalName, Type type)
        {
            CodeMemberProperty property = new CodeMemberProperty();
            property.Name = propertyName;
            property.Comments.Add(new CodeCommentStatement(string.Format("The {0} property is the returned result", propertyName)));
            property.Attributes = MemberAttributes.Public;
            property.Type = new CodeTypeReference(type);
            property.HasGet = true;
            // The getter returns this.internalName and the setter assigns value to it, so
            // internalName must name a field on the same class, as "answer" does in BuildClass.
            property.GetStatements.Add(new CodeMethodReturnStatement(new CodeFieldReferenceExpression(new CodeThisReferenceExpression(), internalName)));
            property.HasSet = true;
            property.SetStatements.Add(new CodeAssignStatement(new CodeFieldReferenceExpression(new CodeThisReferenceExpression(), internalName), new CodePropertySetValueReferenceExpression()));
            return property;
        }
        public static void BuildClass(string expression)
        {
            //build an executable class in memory to evaluate the given expression
            _source = new StringBuilder();
            // Writes go straight into the fresh _source builder, which CompileAssembly later
            // compiles.
            StringWriter sw = new StringWriter(_source);

            //  Build a class that will evaluate the expression.
            //  We could build this entire thing by hand with some string building
            //  however using CodeDom allows us to build it once and then
            //  export to C#, VB.NET or VJ#. I use C# here.     
            Microsoft.CSharp.CSharpCodeProvider provider =
                    new Microsoft.CSharp.CSharpCodeProvider();
            ICodeGenerator gen = provider.CreateGenerator(sw);
            CodeGeneratorOptions opts = new CodeGeneratorOptions();

            //Include reference to the UAV name space
            CodeNamespace nspace = new CodeNamespace("ExpressionEvaluator");
            nspace.Imports.Add(new CodeNamespaceImport("System"));
            nspace.Imports.Add(new CodeNamespaceImport("System.Windows.Forms"));
            // Importing UAV lets formula text use this assembly's public types unqualified;
            // CreateCompilerParameters adds the matching assembly reference.
            nspace.Imports.Add(new CodeNamespaceImport("UAV"));

            //Define class
            CodeTypeDeclaration ctd = new CodeTypeDeclaration();
            ctd.IsClass = true; //define a class
            ctd.Name = "Calculator";
            ctd.Attributes = MemberAttributes.Public;

            //Declare answer member
            ctd.Members.Add(FieldVariable("answer", typeof(object), MemberAttributes.Private));

            //Declare default constructor
            CodeConstructor defaultConstructor = new CodeConstructor();
            defaultConstructor.Attributes = MemberAttributes.Public;
            defaultConstructor.Comments.Add(new CodeCommentStatement("Default Constructor for class", true));
            defaultConstructor.Statements.Add(new CodeSnippetStatement("//TODO: implement default constructor"));
            ctd.Members.Add(defaultConstructor);

            //Declare getter/setter to return result of the formula
            ctd.Members.Add(MakeProperty("Answer", "answer", typeof(object)));

            // Public fields the formula can use as scratch storage across its own members; nothing
            // in this file reads them.
            ctd.Members.Add(FieldVariable("customforusenumber", typeof(Double), MemberAttributes.Public));
            ctd.Members.Add(FieldVariable("customforuseobject", typeof(Object), MemberAttributes.Public));

            //Declare the snippet member
            CodeSnippetTypeMember snippetMember = new CodeSnippetTypeMember();
            // The formula is inserted verbatim as a class member, not as an expression. It must
            // therefore be a complete declaration such as a Calculate method; a bare "1+2" would
            // not compile.
            snippetMember.Text = expression;
            ctd.Members.Add(snippetMember);

            //build it up
            nspace.Types.Add(ctd);
            gen.GenerateCodeFromNamespace(nspace, sw, opts);
            sw.Flush();
            sw.Close();
            Console.Write(sw.ToString());
        }
    }


    internal class NoCheckCertificatePolicy : ICertificatePolicy
    {

        public bool CheckValidationResult(ServicePoint srvPoint, X509Certificate certificate, WebRequest request, int certificateProblem)
        {
            // Accepts the certificate only when certificateProblem is zero; any nonzero problem
            // code rejects it.
            return certificateProblem == 0;
        }

    }

}
