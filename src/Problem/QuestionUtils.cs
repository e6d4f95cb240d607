/*
 * Declares response shapes for template and problem lookups, presumably filled by Newtonsoft.Json.
 * Each Ret class extends RainRet_V3 with a typed data payload, and each payload wraps a single
 * list.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using Rain.Data;
using RainData;

namespace Rain.Problem
{
    class QuestionUtils
    {
        public QuestionUtils()
        {

        }
    }

    public class TempIdsRet : RainRet_V3
    {
        public TempIds data { get; set; }
        /// <summary>
        /// Each constructor creates its payload and each payload creates its list, so a newly built
        /// instance exposes empty lists rather than null.
        /// </summary>
        public TempIdsRet()
        {
            data = new TempIds();
        }
    }

    public class TempIds
    {
        public List<String> template_ids { get; set; }
        public TempIds()
        {
            template_ids = new List<string>();
        }
    }

    public class TempProblemsRet : RainRet_V3
    {

        public TempProblems data { get; set; }
        public TempProblemsRet()
        {
            data = new TempProblems();
        }
    }

    public class TempProblems
    {
        /// <summary>
        /// problem_list holds full LibQuestion entries, whereas TempIds3 below carries only problem
        /// id strings.
        /// </summary>
        public List<LibQuestion> problem_list { get; set; }

        public TempProblems()
        {
            problem_list = new List<LibQuestion>();
        }
    }

    public class TempIds3Ret : RainRet_V3
    {
        public TempIds3 data { get; set; }
        public TempIds3Ret()
        {
            data = new TempIds3();
        }
    }

    public class TempIds3
    {
        public List<string> problem_ids { get; set; }
        public TempIds3()
        {
            problem_ids = new List<string>();
        }
    }
}
