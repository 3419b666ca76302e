/*
 * Serializable page records: PageDetails holds an id, page number, header and a PageContent list,
 * and PageID wraps a list of them.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Model
{
    [Serializable]
    public class PageDetails
    {
        public int ID;
        public string pageNo;
        public string header;
        public List<PageContent> pContent;
    }


    public class PageID
    {
        public List<PageDetails> pdetails;
    }
}
