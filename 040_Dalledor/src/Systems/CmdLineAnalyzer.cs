/*
 * Checks command-line arguments against a set of registered parameter names and records which of
 * them were given. Callers register names with AddParameter, then call Analyze with an argument
 * array or a whole string. Each run first clears the previous result, so the query methods always
 * reflect the latest call. An argument must start with '-' or '/', and the rest of it must match a
 * registered name exactly, using an ordinal, case-sensitive dictionary lookup. Otherwise
 * CmdLineException is thrown, and the arguments read before the bad one stay recorded.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;

namespace Dalledor.Systems
{
    /// <summary>
    /// Анализ строки командной строки.
    /// </summary>
    public sealed class CmdLineAnalyzer
    {
        private static readonly char[]
            _separatorChars;
        private static readonly Regex
            _separatorRegex;

        /// <summary>
        /// Registered parameters keyed by Name. Only AddParameter and RemoveParameter change it,
        /// and Analyze reads it only to validate names.
        /// </summary>
        private readonly Dictionary<string, ICmdLineParameter>
            _supportParameters = new Dictionary<string, ICmdLineParameter>();
        /// <summary>
        /// Names found by the latest Analyze call. Each maps to a new CmdLineParameter, not to the
        /// registered instance.
        /// </summary>
        private readonly Dictionary<string, ICmdLineParameter>
            _paramInLine = new Dictionary<string, ICmdLineParameter>();

        static CmdLineAnalyzer()
        {
            _separatorChars =
                new char[]{'-', '/', };
            // The pattern is anchored at the start, so only one leading prefix character is
            // stripped: "--help" yields the name "-help".
            _separatorRegex =
                new Regex("^(-|/)");
        }

        /// <summary>
        /// Анализ строки параметров.
        /// </summary>
        /// <param name="cmdLineArgs"></param>
        public void Analyze(string[] cmdLineArgs)
        {
            _paramInLine.Clear();

            if(cmdLineArgs.Length == 0)
                return;

            for(int i = 0; i < cmdLineArgs.Length; ++i)
            {
                string parameterStr = cmdLineArgs[i];
                // Empty entries come from Analyze(string) splitting on single spaces: "/a  /b"
                // gives "/a", "", "/b".
                if(string.IsNullOrEmpty(parameterStr))
                    continue;

                Match match = _separatorRegex.Match(parameterStr);
                if(!match.Success)
                    throw new CmdLineException();
                

                // Match.Index is always 0 for this anchored pattern, so this drops exactly the
                // prefix: "/verbose" becomes "verbose".
                AnalyzeParameter(parameterStr.Substring(match.Index + match.Length));
            }
        }

        private void AnalyzeParameter(string name)
        {
            if(!_supportParameters.ContainsKey(name))
                throw new CmdLineException(string.Format("Unknown parameter '{0}'", name));

            // Add throws ArgumentException when the same name appears twice in one call, as in "/v
            // /v".
            _paramInLine.Add(
                name,
                new CmdLineParameter(
                    name));
        }

        /// <summary>
        /// Анализ строки командной строки.
        /// </summary>
        /// <param name="cmdLine">Строка.</param>
        public void Analyze(string cmdLine)
        {
            // The split is on ' ' only, with no special handling of tabs or quotes, so a quoted
            // value containing spaces becomes several arguments.
            Analyze(cmdLine.Split(' '));
        }

        /// <summary>
        /// Добавить параметр в анализируемую строку.
        /// </summary>
        /// <param name="parameter"></param>
        public void AddParameter(ICmdLineParameter parameter)
        {
            Verify.Argument.IsNotNull(parameter, "parameter");
            Verify.Argument.IsFalse(
                _supportParameters.ContainsKey(parameter.Name),
                "parameter",
                "Parameter already exists");

            _supportParameters.Add(parameter.Name, parameter);
        }

        /// <summary>
        /// Удалить параметр из анализируемой строки.
        /// </summary>
        /// <param name="parameter"></param>
        public void RemoveParameter(ICmdLineParameter parameter)
        {
            Verify.Argument.IsNotNull(parameter, "parameter");
            Verify.Argument.IsTrue(
                _supportParameters.ContainsKey(parameter.Name),
                "parameter",
                "Parameter does not exist");

            _supportParameters.Remove(parameter.Name);
        }

        /// <summary>
        /// Проверка на присутствие параметра.
        /// </summary>
        /// <param name="name"></param>
        /// <returns></returns>
        public bool HasParameterInCmdLine(string name)
        {
            return _paramInLine.ContainsKey(name);
        }

        /// <summary>
        /// Получение параметра из строки.
        /// </summary>
        /// <param name="name"></param>
        public ICmdLineParameter GetParameterInCmdLine(string name)
        {
            // Verify throws when the name was not in the latest analyzed line. Call
            // HasParameterInCmdLine first to test for it.
            Verify.Argument.IsTrue(
                HasParameterInCmdLine(name),
                "name",
                "Parameter does not exist");

            return _paramInLine[name];
        }

        /// <summary>
        /// Получение параметров из строки.
        /// </summary>
        /// <returns></returns>
        public IEnumerable<ICmdLineParameter> GetParametersInCmdLine()
        {
            return _paramInLine.Values;
        }
    }
}
