/*
 * Set as a serializer's ContractResolver, it drops every property whose JSON name appears in the
 * excluded list, so one type can be written with fewer fields.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace Rain.Problem
{
    /// <summary>
    /// 序列化时去掉指定名称的 JSON 属性
    /// </summary>
    public class LimitPropsContractResolver : DefaultContractResolver
    {
        private readonly string[] _excluded;

        public LimitPropsContractResolver(params string[] excluded)
        {
            _excluded = excluded;
        }

        protected override IList<JsonProperty> CreateProperties(Type type, MemberSerialization memberSerialization)
        {
            // Matches the JSON name after any renaming attribute (for example 'from', not 'From'),
            // exactly and case-sensitively. The base resolver caches each type's contract, so the
            // exclusions apply per resolver instance.
            return base.CreateProperties(type, memberSerialization).Where(p => !_excluded.Contains(p.PropertyName)).ToList();
        }
    }
}
