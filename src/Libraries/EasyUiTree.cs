/*
 * Turns a parent-child DataTable into the nested node lists that EasyUI trees expect. Each public
 * method picks an Options set and a table, sometimes re-sorted by Sorted, and hands them to Build.
 * Build finds the roots and calls Node recursively, and Json serializes the result; InitTree
 * instead returns the node list unserialized. Every Node call of one build shares the children
 * lookup and the done set, so each id is emitted at most once, under the first parent reached
 * depth first.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Newtonsoft.Json;

namespace Libraries
{
    /// <summary>
    /// 由父子关系的表生成 EasyUI 树: [{"id":..,"text":..,"attributes":{..},"children":[..]},..]
    /// 节点: id 列、text 列; fields (逗号分隔) 的列既在 attributes 里, 也在节点上 (树表格用);
    /// 根: 父列等于 root 或父节点不在表中的行; 行的次序是表的 DefaultView 次序。
    /// </summary>
    public class EasyUiTree
    {
        /// <summary>
        /// Made fresh for each public call and only read while nodes are built. Empty strings and a
        /// null Open mean that feature is off.
        /// </summary>
        private class Options
        {
            public string State = "";      // 有子节点时的 state
            public string CountField = ""; // 子节点数列: 大于 0 而表中没有子节点时 state 为 closed (异步加载)
            public string TextCountField = ""; // 该列的数写在 text 后面: 名称(数)
            public bool LeafFlag;          // 节点带 isLeaf
            public bool ValueName;         // 节点写成 {"value":id,"name":text,"children":[..]}
            public HashSet<string> Open;   // 只有这些 id 的节点展开, 其余有子节点的 closed
        }

        /// <summary>
        /// With default Options no node gets a state key, so nodes carry only id, text, attributes,
        /// the field columns and any children.
        /// </summary>
        public string GetTreeJsonByTable(DataTable dt, string idField, string textField, string parentField, string root, string fields)
        {
            return Json(dt, idField, textField, parentField, root, fields, new Options());
        }

        /// <summary>
        /// state: 有子节点的节点的 state (如 closed); leafFlag 为 "true" 时节点带 isLeaf (只能选末级时用)
        /// </summary>
        public string GetTreeJsonByTable(DataTable dt, string idField, string textField, string parentField, string root, string fields, string state, string leafFlag)
        {
            // A null state becomes empty, which Node treats as no state. Only the exact text
            // "true" turns on isLeaf, so "True" does not.
            return Json(dt, idField, textField, parentField, root, fields, new Options { State = state ?? "", LeafFlag = leafFlag == "true" });
        }

        public string GetStateTreeJsonByTable(DataTable dt, string idField, string textField, string parentField, string root, string fields, string state)
        {
            return Json(dt, idField, textField, parentField, root, fields, new Options { State = state ?? "" });
        }

        public string GetTreeJsonByTable_Cost(DataTable dt, string idField, string textField, string parentField, string root, string fields)
        {
            return GetTreeJsonByTable(dt, idField, textField, parentField, root, fields);
        }

        public string GetTreeJsonByTableNew(DataTable dt, string idField, string textField, string parentField, string root, string fields)
        {
            return GetTreeJsonByTable(dt, idField, textField, parentField, root, fields);
        }

        /// <summary>
        /// rootCount: 根节点数 (调用者已算出); 树同 GetTreeJsonByTable
        /// </summary>
        public string GetTreeJsonByTable_New(DataTable dt, int rootCount, string idField, string textField, string parentField, string root, string fields)
        {
            return GetTreeJsonByTable(dt, idField, textField, parentField, root, fields);
        }

        /// <summary>
        /// 异步树: 表是一层节点, ChildCount 列大于 0 的节点 closed, 展开时再取
        /// </summary>
        public string GetTreeJsonByTable_Asynchronous(DataTable dt, string idField, string textField, string parentField, string root, string fields)
        {
            // The ChildCount column, not the child rows present, decides closed. A node with
            // ChildCount 3 and no child rows gets state closed, so it can be fetched on expand. A
            // node that does have child rows gets no state.
            return Json(dt, idField, textField, parentField, root, fields, new Options { CountField = "ChildCount" });
        }

        /// <summary>
        /// 按 sort 排序, countField 的数写在名称后
        /// </summary>
        public string GetTreeJsonByTableSortNew(DataTable dt, string idField, string textField, string parentField, string root, string fields, string sort, string countField)
        {
            // Sorting happens before Build, so roots and siblings come out in sort order. With
            // countField Num, a row with text A and Num 4 shows as A(4).
            return Json(Sorted(dt, sort), idField, textField, parentField, root, fields, new Options { TextCountField = countField });
        }

        /// <summary>
        /// 按 sort 排序, countField 是子节点数 (异步树)
        /// </summary>
        public string GetTreeJsonByTableSortNew_Direct(DataTable dt, string idField, string textField, string parentField, string root, string fields, string sort, string countField)
        {
            return Json(Sorted(dt, sort), idField, textField, parentField, root, fields, new Options { CountField = countField });
        }

        /// <summary>
        /// 级联选择用: [{"value":id,"name":text,"children":[..]},..]
        /// </summary>
        public string GetTreeJsonByTable_EmergencyOrganization(DataTable dt, string idField, string textField, string parentField, string root)
        {
            // Nodes carry only value, name and children, and children is an empty list on leaves.
            return Json(dt, idField, textField, parentField, root, "", new Options { ValueName = true });
        }

        /// <summary>
        /// 树的节点 (由调用者序列化); keyField 等于 keyValue 的节点及其上级展开, 其余有子节点的 closed
        /// </summary>
        public List<Dictionary<string, object>> InitTree(DataTable dt, string idField, string textField, string parentField, string root, string fields, string keyField, string keyValue)
        {
            // The first pass maps each id to its parent and remembers the first row, in
            // DefaultView order, whose keyField text equals keyValue. If keyField is missing,
            // nothing is found and every node with children is closed.
            HashSet<string> open = new HashSet<string>();
            Dictionary<string, string> parentOf = new Dictionary<string, string>();
            string key = null;
            foreach (DataRowView r in dt.DefaultView)
            {
                string id = Str(r, idField);
                parentOf[id] = Str(r, parentField);
                if (key == null && dt.Columns.Contains(keyField) && Str(r, keyField) == keyValue)
                    key = id;
            }
            // Walks up from the key row. For rows A (root), B under A and C under B, a key on C
            // opens C, B and A. The walk ends after an id that has no row, and open.Add returning
            // false ends it on a cycle.
            while (key != null && open.Add(key))
                key = parentOf.ContainsKey(key) ? parentOf[key] : null;
            return Build(dt, idField, textField, parentField, root, fields, new Options { Open = open });
        }

        private static DataTable Sorted(DataTable dt, string sort)
        {
            DataView v = new DataView(dt);
            try { v.Sort = sort; } catch (Exception) { v.Sort = ""; } // 排序列不在表中时保持原次序
            // ToTable copies the rows in view order into a new table, whose DefaultView Build then
            // reads in that order.
            return v.ToTable();
        }

        private static string Json(DataTable dt, string idField, string textField, string parentField, string root, string fields, Options o)
        {
            return JsonConvert.SerializeObject(Build(dt, idField, textField, parentField, root, fields, o), new JsonSerializerSettings { DateFormatString = "yyyy-MM-dd HH:mm:ss" });
        }

        private static string Str(DataRowView r, string field)
        {
            // A missing column reads as an empty string instead of throwing. With no parent
            // column, every row becomes a root unless some row has an empty id.
            return r.Row.Table.Columns.Contains(field) ? r[field].ToString() : "";
        }

        private static List<Dictionary<string, object>> Build(DataTable dt, string idField, string textField, string parentField, string root, string fields, Options o)
        {
            // A null table yields an empty list. Otherwise rows follow the DefaultView, so its
            // sort and row filter shape the tree.
            List<DataRowView> rows = dt == null ? new List<DataRowView>() : dt.DefaultView.Cast<DataRowView>().ToList();
            HashSet<string> ids = new HashSet<string>(rows.Select(r => Str(r, idField)));
            ILookup<string, DataRowView> children = rows.ToLookup(r => Str(r, parentField));
            // Splits fields on commas and trims them: " Code, Name,,Code" gives Code and Name.
            string[] cols = (fields ?? "").Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries).Select(f => f.Trim()).Distinct().ToArray();
            HashSet<string> done = new HashSet<string>();
            root = root ?? "";
            // A row is a root when its parent equals root or names no id in the table, so orphans
            // rise to the top. Rows whose parents form a loop never reach a root and are left out.
            // Null nodes, which come from repeated ids, are dropped.
            return rows.Where(r => Str(r, parentField) == root || !ids.Contains(Str(r, parentField)))
                .Select(r => Node(r, idField, textField, cols, children, done, o)).Where(n => n != null).ToList();
        }

        private static Dictionary<string, object> Node(DataRowView r, string idField, string textField, string[] cols, ILookup<string, DataRowView> children, HashSet<string> done, Options o)
        {
            string id = Str(r, idField);
            if (!done.Add(id))
                return null; // 同一 id 只出现一次 (也防环)
            // Children are built depth first before this node's fields, sharing done.
            List<Dictionary<string, object>> kids = children[id].Select(c => Node(c, idField, textField, cols, children, done, o)).Where(n => n != null).ToList();
            string text = Str(r, textField);
            if (o.ValueName)
                return new Dictionary<string, object> { { "value", id }, { "name", text }, { "children", kids } };

            // Attributes is copied here, so it holds only the field columns. A field column named
            // id or text is overwritten on the node below but kept in attributes.
            Dictionary<string, object> node = JSONHelper.RowToDictionary(r.Row, cols);
            Dictionary<string, object> attributes = new Dictionary<string, object>(node);
            if (o.TextCountField != "" && AppGlobal.StrToInt(Str(r, o.TextCountField)) > 0)
                text += "(" + Str(r, o.TextCountField) + ")";
            node["id"] = id;
            node["text"] = text;
            node["attributes"] = attributes;
            if (o.LeafFlag)
                node["isLeaf"] = kids.Count == 0;
            if (kids.Count > 0)
            {
                node["children"] = kids;
                // Open, which only InitTree sets, overrides State. Leaves get a state only through
                // CountField.
                if (o.Open != null)
                    node["state"] = o.Open.Contains(id) ? "open" : "closed";
                else if (o.State != "")
                    node["state"] = o.State;
            }
            else if (o.CountField != "" && AppGlobal.StrToInt(Str(r, o.CountField)) > 0)
                node["state"] = "closed";
            return node;
        }
    }
}
