/*
 * Builds a WinForms TreeView of vehicle groups from the arac_gruplari table and searches it.
 * AgacYukle clears the tree, adds the starting group as root and hands it to AgacYukleAlt, which
 * adds each group's children (matched on ustaracgrupid) and recurses into them, putting an
 * AracGrupTag in every node's Tag. AgacGrupAra depends on those tags to find a group in the
 * finished tree.
 */
using System;
using System.Data;

using System.Windows;
using System.Windows.Forms;

using Npgsql;

using prj1;
using prj1.utils;


namespace MeldeVik.operasyon
{
    public class AracGrupTag
    {
        public int aracGrupId;
        public int sorumluId;
        public String aracGrupAdi;


        public AracGrupTag(int aracGrupId,int sorumluId,String aracGrupAdi) 
        {
            this.aracGrupId = aracGrupId;
            this.sorumluId = sorumluId;
            this.aracGrupAdi = aracGrupAdi;
        }

    }



    public class aracgruputils
    {

        /// <summary>
        /// Adds every child of ustGrupId under ustNode and recurses into each, so a subtree costs
        /// one query per group. Always returns 0.
        /// </summary>
        public static int AgacYukleAlt(int ustGrupId, TreeNode ustNode, Genel genel, int filtreAktif, int altBolgeId)
        {
            TreeNode node1 = null;
            String filtresql = "";
            // -1 turns off a filter; the aktif filter is passed down to every level.
            if (filtreAktif != -1) { filtresql = " AND aktif = " + filtreAktif.ToString(); }
            if (altBolgeId != -1) { filtresql = filtresql + " and altbolgeid = " + altBolgeId.ToString(); }
          
            DataTable dt = MyDBUtils.GetAsTable("SELECT * FROM arac_gruplari WHERE ustaracgrupid = " + ustGrupId.ToString() + " " +filtresql, genel.myDBUtils.GetConn());
            foreach (DataRow dr in dt.Rows)
            {
                node1 = new TreeNode();
                node1.Text = Convert.ToString(dr["aracgrupadi"]);
                int aracgrupid = Convert.ToInt32(dr["aracgrupid"]);
                // A NULL sorumluid is stored as -1.
                node1.Tag = new AracGrupTag( aracgrupid, Convert.IsDBNull(dr["sorumluid"]) ? -1: Convert.ToInt32(dr["sorumluid"]),Convert.ToString(dr["aracgrupadi"]));
                ustNode.Nodes.Add(node1);
                // Children get altBolgeId -1, so the sub-region filter restricts only the first
                // level below the root.
                AgacYukleAlt(aracgrupid, node1, genel, filtreAktif, -1);
            }
            return 0;
        }


        public static int AgacYukle(int baslGrupId, TreeView agac, Genel genel, int filtreAktif, int altBolgeId)
        {
            agac.Nodes.Clear();

            String filtresql = " ";

            // With no sub-region the tree stays empty, as Nodes were already cleared, and -1 is
            // returned.
            if (altBolgeId ==-1 ) { return -1; }

            TreeNode node1 = null;
    
            if (filtreAktif != -1) { filtresql = filtresql + " and aktif = " + filtreAktif.ToString(); }

         
             DataTable dt = MyDBUtils.GetAsTable("SELECT * FROM arac_gruplari WHERE aracgrupid = " + baslGrupId.ToString() + " " + filtresql, genel.myDBUtils.GetConn());  
                foreach (DataRow dr in dt.Rows)
                {
                    node1 = new TreeNode();
                    node1.Text = Convert.ToString(dr["aracgrupadi"]);


                    node1.Tag = new AracGrupTag(baslGrupId,Convert.IsDBNull(dr["sorumluid"]) ? -1 : Convert.ToInt32(dr["sorumluid"]),Convert.ToString(dr["aracgrupadi"]));
                    
                    agac.Nodes.Add(node1);
                    AgacYukleAlt(baslGrupId, node1, genel, filtreAktif, altBolgeId);
                }
            return 0;
        }


        /// <summary>
        /// Depth-first search that checks a node before its children and stops at the first match,
        /// returning null when none matches. Every node's Tag must be an AracGrupTag, or the cast
        /// throws.
        /// </summary>
        public static TreeNode AgacGrupAra(TreeNodeCollection nodes,int agacGrupId)
        {
            TreeNode rt = null;
            Boolean binmi = false;
            foreach (TreeNode node in nodes) 
            {
                if (((AracGrupTag)node.Tag).aracGrupId == agacGrupId)
                {
                    binmi = true;
                    rt = node;
                }

                if (!binmi)
                {
                    rt = AgacGrupAra(node.Nodes, agacGrupId);
                }

                if (rt != null) { break; }
            }
           return rt;

        }



       

    }

}
