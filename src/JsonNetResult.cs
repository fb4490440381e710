using System;
using System.Collections.Generic;
using System.Linq;
using System.Web.Mvc;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace TelsaVex.Controllers
{
    // Writes its object as JSON with Json.NET. Only an entity's columns are written, not the
    // entities it points at, so the links between entities neither loop nor load the database.
    public class JsonNetResult : ActionResult
    {
        readonly object data;

        public JsonNetResult(object data)
        {
            this.data = data;
        }

        public override void ExecuteResult(ControllerContext context)
        {
            context.HttpContext.Response.ContentType = "application/json";
            context.HttpContext.Response.Write(JsonConvert.SerializeObject(data,
                new JsonSerializerSettings { ContractResolver = new ColumnsOnly() }));
        }

        class ColumnsOnly : DefaultContractResolver
        {
            protected override IList<JsonProperty> CreateProperties(Type type, MemberSerialization memberSerialization)
            {
                return base.CreateProperties(type, memberSerialization)
                    .Where(p => p.PropertyType == typeof(string) || p.PropertyType.IsValueType).ToList();
            }
        }
    }
}
