using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Web;

namespace DalneVio.Code
{
    /// <summary>The request of a w2ui grid's data call and its reading from the post.</summary>
    public static class W2uiUtils
    {
        public class w2uiReq
        {
            public int limit { get; set; }
            public int offset { get; set; }
            public w2uiGridSort[] sort { get; set; }
            public w2uiFilter[] myFilter { get; set; }
        }

        public class w2uiGridSort
        {
            public string field { get; set; }
            public string direction { get; set; }
        }

        /// <summary>One of the page's own filter values (the grid's postData myFilter).</summary>
        public class w2uiFilter
        {
            public string value { get; set; }
        }

        /// <summary>
        /// Reads the grid's post into wr. The grid posts its request as form fields the way jQuery
        /// writes nested objects: limit, offset, sort[0][field], sort[0][direction], myFilter[0][value].
        /// </summary>
        public static void W2uiReqCheck(w2uiReq wr, HttpRequestBase request)
        {
            NameValueCollection f = new NameValueCollection(request.QueryString);
            f.Add(request.Form);

            int i;
            if (int.TryParse(f["limit"], out i)) wr.limit = i;
            if (int.TryParse(f["offset"], out i)) wr.offset = i;

            List<w2uiGridSort> sort = new List<w2uiGridSort>();
            for (i = 0; f["sort[" + i + "][field]"] != null; i++)
                sort.Add(new w2uiGridSort { field = f["sort[" + i + "][field]"], direction = f["sort[" + i + "][direction]"] });
            if (sort.Count > 0) wr.sort = sort.ToArray();

            List<w2uiFilter> filtre = new List<w2uiFilter>();
            for (i = 0; f["myFilter[" + i + "][value]"] != null; i++)
                filtre.Add(new w2uiFilter { value = f["myFilter[" + i + "][value]"] });
            if (filtre.Count > 0) wr.myFilter = filtre.ToArray();
        }
    }
}
