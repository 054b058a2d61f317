/*
 * Builds a WinForms TreeView from a flat query result whose rows hold a node id, a parent id and a
 * display text in columns 0, 1 and 2. AgacYukle keeps the last created node as a cursor, so a
 * child or a sibling of it is placed without a search. Otherwise it falls back to AgacDugumBul's
 * depth-first search of the whole tree. Every node's Tag must be a TreeTag, because both methods
 * cast it without checking.
 */
using Npgsql;
using System;
using System.Data;
using System.Management;

namespace MeldeVik.utils
{
   public class AgacUtils
    {
        /// <summary>
        /// Clears the tree and attaches one root: either pRootNode, whose tag id replaces rootId,
        /// or a new untitled node tagged with rootId. Example with root R and rows (A,R), (B,A),
        /// (C,A): A matches the root's id and becomes its child. B matches A's id and goes under A.
        /// C matches B's parent id and is added to B's parent, A. Always returns 0.
        /// </summary>
        public static int AgacYukle(System.Windows.Forms.TreeView agac,string  SQL, NpgsqlConnection conn, System.Windows.Forms.TreeNode pRootNode,string rootId)
        {

            DataTable tmp = prj1.MyDBUtils.GetAsTable(SQL, conn);

            agac.Nodes.Clear();
            System.Windows.Forms.TreeNode root;

            if (pRootNode != null)
            {
                root = pRootNode;
                agac.Nodes.Add(root);
                rootId = ((TreeTag)root.Tag).id;
            }
            else
            {
                root = new System.Windows.Forms.TreeNode();
                root.Tag = new TreeTag(rootId, null, null);
                agac.Nodes.Add(root);
            }

            
            System.Windows.Forms.TreeNode currNode = root;
            foreach (DataRow rw in tmp.Rows)
            {
                // The tree is searched only when the row's parent matches neither the cursor's id
                // nor the cursor's parent id, and the cursor is not the root.
                if (((TreeTag)currNode.Tag).id != System.Convert.ToString(rw[1]) && 
                    ((TreeTag)currNode.Tag).ustId != System.Convert.ToString(rw[1]) &&
                    currNode != root && 
                    ((TreeTag)currNode.Tag).ustId != System.Convert.ToString(rw[1]))
                     {
                    currNode = AgacDugumBul(agac.Nodes, System.Convert.ToString(rw[1]));
                }
                System.Windows.Forms.TreeNode oAgacGrupNode =  new System.Windows.Forms.TreeNode();
                AgacUtils.TreeTag Tag=new TreeTag(System.Convert.ToString(rw[0]), System.Convert.ToString(rw[1]), null);
                oAgacGrupNode.Tag = Tag;
                oAgacGrupNode.Text = System.Convert.ToString(rw[2]);
                if (((TreeTag)currNode.Tag).id == System.Convert.ToString(rw[1]))
                {
                    currNode.Nodes.Add(oAgacGrupNode);
                }
                if (((TreeTag)currNode.Tag).ustId == System.Convert.ToString(rw[1]))
                {
                    currNode.Parent.Nodes.Add(oAgacGrupNode);
                }
                currNode = oAgacGrupNode;
            }


            return 0;
        }
        /// <summary>
        /// Searches nodes and their descendants depth-first in pre-order and returns the first node
        /// whose tag id equals agacGrupId, or null when none matches.
        /// </summary>
        public static System.Windows.Forms.TreeNode AgacDugumBul(System.Windows.Forms.TreeNodeCollection nodes, string agacGrupId)
        {
            System.Windows.Forms.TreeNode node = null;
            bool bulundu = false;
            foreach (System.Windows.Forms.TreeNode oAgacGrupNode in nodes)
            {
                if (((TreeTag)oAgacGrupNode.Tag).id == agacGrupId)
                {
                    bulundu = true;
                    node = oAgacGrupNode;
                 }
                 if (!bulundu)
                    {
                        node = AgacDugumBul(oAgacGrupNode.Nodes, agacGrupId);
                    }
                if (node != null)
                {
                    break;
                }
            }
            bulundu = (node != null);

            return node;
        }
        public class TreeTag
        {
            public string id;
            /// <summary>
            /// Filled from column 1 in AgacYukle; it lets a following row with the same parent be
            /// added as a sibling.
            /// </summary>
            public string ustId;
            public object obj;
            public TreeTag(string id, string ustId, object obj)
            {
                this.id = id;
                this.ustId = ustId;
                this.obj = obj;
            }
        }
    }
}
