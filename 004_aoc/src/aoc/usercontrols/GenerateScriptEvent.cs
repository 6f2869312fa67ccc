/*
 * Carries a generated script's file name, name and content as event data, set once in the
 * constructor and exposed only through getters.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace listmaker.aoc.usercontrols
{
    public class GenerateScriptEvent : EventArgs
    {
        private string scriptfilename;
        private string scriptname;
        private string scriptcontent;

        public string ScriptFileName { get { return scriptfilename; } }
        public string ScriptName { get { return scriptname; } }
        public string ScriptContent { get { return scriptcontent; } }

        /// <summary>
        /// Parameters share the property names, so assignments target the lowercase fields. Values,
        /// null included, are returned unchanged.
        /// </summary>
        public GenerateScriptEvent(string ScriptFileName, string ScriptName, string ScriptContent)
        {
            scriptcontent = ScriptContent;
            scriptfilename = ScriptFileName;
            scriptname = ScriptName;
        }
    }

    public class GenerateScriptEventEventHandler
    {
         
    }
}
