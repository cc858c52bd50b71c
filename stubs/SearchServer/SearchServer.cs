// Stand-in for the search server (Elasticsearch on AWS) that 006's MemberCommonBLL indexes members in:
// PushDataONAWS (PUT/POST {index}/_doc/{id}, the appSettings key ElasticSearchURL names the server) and
// PushDataOnAWS_Bulk (POST .../_bulk, newline-delimited action and document lines). Listens on 127.0.0.1,
// keeps the documents per index in memory, answers as the server does (created/updated with a version, an
// invalid index name or a body that is no JSON object refused with 400) and records every request.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;
using System.Web.Script.Serialization;

namespace SearchServer
{
    public class SearchRequest
    {
        public string Method { get; set; }
        public string Path { get; set; }
        public string Body { get; set; }
        public int Status { get; set; }
    }

    public class SearchServer : IDisposable
    {
        readonly HttpListener _listener = new HttpListener();
        readonly List<SearchRequest> _requests = new List<SearchRequest>();
        readonly Dictionary<string, Dictionary<string, KeyValuePair<int, Dictionary<string, object>>>> _indices =
            new Dictionary<string, Dictionary<string, KeyValuePair<int, Dictionary<string, object>>>>();
        readonly JavaScriptSerializer _json = new JavaScriptSerializer();

        public SearchServer(int port)
        {
            _listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
        }

        public Action<SearchRequest> Received { get; set; }

        public List<SearchRequest> Requests
        {
            get { lock (_requests) return _requests.ToList(); }
        }

        /// <summary>The document kept under the index and id, or null.</summary>
        public Dictionary<string, object> Document(string index, string id)
        {
            lock (_indices)
            {
                Dictionary<string, KeyValuePair<int, Dictionary<string, object>>> docs;
                KeyValuePair<int, Dictionary<string, object>> doc;
                return _indices.TryGetValue(index, out docs) && docs.TryGetValue(id, out doc) ? doc.Value : null;
            }
        }

        public void Start()
        {
            _listener.Start();
            new Thread(Listen) { IsBackground = true }.Start();
        }

        public void Dispose()
        {
            _listener.Close();
        }

        void Listen()
        {
            while (_listener.IsListening)
            {
                HttpListenerContext context;
                try { context = _listener.GetContext(); }
                catch (Exception) { return; }
                try { Answer(context); }
                catch (Exception ex) { Console.Error.WriteLine(ex); }
            }
        }

        void Answer(HttpListenerContext context)
        {
            var request = new SearchRequest { Method = context.Request.HttpMethod, Path = context.Request.Url.AbsolutePath };
            using (var reader = new StreamReader(context.Request.InputStream, Encoding.UTF8)) request.Body = reader.ReadToEnd();
            string[] parts = request.Path.Trim('/').Split('/');
            object reply;
            int status;
            if (parts[parts.Length - 1] == "_bulk" && request.Method == "POST")
                status = Bulk(request.Body, parts.Length > 1 ? parts[0] : null, out reply);
            else if (parts.Length == 3 && parts[1] == "_doc" && (request.Method == "PUT" || request.Method == "POST"))
                status = Index(parts[0], parts[2], request.Body, out reply);
            else if (parts.Length == 3 && parts[1] == "_doc" && request.Method == "GET")
            {
                var doc = Document(parts[0], parts[2]);
                status = doc == null ? 404 : 200;
                reply = new Dictionary<string, object> { { "_index", parts[0] }, { "_id", parts[2] }, { "found", doc != null }, { "_source", doc } };
            }
            else
                status = Error("invalid_request", "no handler found for uri [" + request.Path + "] and method [" + request.Method + "]", 400, out reply);
            request.Status = status;
            lock (_requests) _requests.Add(request);
            if (Received != null) Received(request);
            byte[] body = Encoding.UTF8.GetBytes(_json.Serialize(reply));
            context.Response.StatusCode = status;
            context.Response.ContentType = "application/json; charset=UTF-8";
            context.Response.ContentLength64 = body.Length;
            context.Response.OutputStream.Write(body, 0, body.Length);
            context.Response.Close();
        }

        static int Error(string type, string reason, int status, out object reply)
        {
            reply = new Dictionary<string, object> { { "error", new Dictionary<string, object> { { "type", type }, { "reason", reason } } }, { "status", status } };
            return status;
        }

        /// <summary>Keeps the document (a JSON object) under the index and id: 201 when new, 200 when replaced.</summary>
        int Index(string index, string id, string body, out object reply)
        {
            // Only case and the first character are checked here, while Elasticsearch also refuses
            // names holding characters such as / * ? or spaces, which pass in this stub.
            if (index != index.ToLowerInvariant() || index.StartsWith("_") || index.StartsWith("-") || index.StartsWith("+"))
                return Error("invalid_index_name_exception", "Invalid index name [" + index + "], must be lowercase", 400, out reply);
            Dictionary<string, object> doc;
            try { doc = _json.DeserializeObject(body) as Dictionary<string, object>; }
            catch (Exception) { doc = null; }
            if (doc == null)
                return Error("mapper_parsing_exception", "failed to parse, document is empty or not a JSON object", 400, out reply);
            int version;
            lock (_indices)
            {
                Dictionary<string, KeyValuePair<int, Dictionary<string, object>>> docs;
                if (!_indices.TryGetValue(index, out docs)) _indices[index] = docs = new Dictionary<string, KeyValuePair<int, Dictionary<string, object>>>();
                KeyValuePair<int, Dictionary<string, object>> old;
                version = docs.TryGetValue(id, out old) ? old.Key + 1 : 1;
                docs[id] = new KeyValuePair<int, Dictionary<string, object>>(version, doc);
            }
            reply = new Dictionary<string, object> { { "_index", index }, { "_id", id }, { "_version", version }, { "result", version == 1 ? "created" : "updated" } };
            return version == 1 ? 201 : 200;
        }

        /// <summary>Pairs of an "index" action line and its document line; each item answered as Index does.</summary>
        int Bulk(string body, string defaultIndex, out object reply)
        {
            string[] lines = body.Split('\n').Select(l => l.Trim()).Where(l => l.Length > 0).ToArray();
            var items = new List<object>();
            bool errors = false;
            for (int i = 0; i < lines.Length; i += 2)
            {
                Dictionary<string, object> action;
                try { action = _json.DeserializeObject(lines[i]) as Dictionary<string, object>; }
                catch (Exception) { action = null; }
                // Only the index action is known here, so a create, update or delete line, which
                // Elasticsearch accepts, fails the whole request with 400.
                var meta = action != null && action.ContainsKey("index") ? action["index"] as Dictionary<string, object> : null;
                if (meta == null || i + 1 >= lines.Length)
                    return Error("illegal_argument_exception", "Malformed action/metadata line [" + (i + 1) + "]", 400, out reply);
                string index = meta.ContainsKey("_index") ? Convert.ToString(meta["_index"]) : defaultIndex;
                // A missing _id gives an empty id in this stub, where Elasticsearch generates one.
                string id = Convert.ToString(meta["_id"]);
                object result;
                int status = Index(index ?? "", id, lines[i + 1], out result);
                errors |= status >= 400;
                var item = result as Dictionary<string, object>;
                item["status"] = status;
                items.Add(new Dictionary<string, object> { { "index", item } });
            }
            reply = new Dictionary<string, object> { { "took", 1 }, { "errors", errors }, { "items", items } };
            return 200;
        }
    }
}
