/*
 * Builds a WinForms tree of department units from the pers_departman_birimleri table and searches
 * it. AgacYukle clears the tree, adds the row with the given id as the root, and calls
 * AgacYukleAlt. AgacYukleAlt adds the rows whose ustdepartmanbirimid is the parent's id and
 * recurses into each one. Every node gets a PersDepartmanBirimTag, which AgacGrupAra reads when it
 * searches the tree depth-first.
 */
using prj1.utils;
using System;
using System.Data;
using System.Windows.Forms;

namespace MeldeVik.personel
{
   public class PersDepartmanBirimUtils
    {
        /// <summary>
        /// Always returns 0; the departmanid filter only limits this call's direct children,
        /// because the recursive call passes -1.
        /// </summary>
        public static int AgacYukleAlt(int ustGrupId, TreeNode ustNode, Genel genel, int filtreAktif, int DepartmanId)
        {
            TreeNode tn = null;
    
            string ajanset = "";


            // A value of -1 means no aktif filter; e.g. filtreAktif 1 and DepartmanId 5 give " AND
            // aktif = 1 and departmanid = 5".
            if (filtreAktif != -1)
            {
                ajanset = " AND aktif = " + filtreAktif.ToString();
            }

            if (DepartmanId != -1)
            {
                ajanset += " and departmanid = " + DepartmanId.ToString();
            }


            foreach (DataRow dr in prj1.MyDBUtils.GetAsTable("SELECT * FROM pers_departman_birimleri WHERE ustdepartmanbirimid = " + ustGrupId.ToString() + " " + ajanset, genel.myDBUtils.GetConn()).Rows)
            {
                tn = new TreeNode();
                tn.Text = Convert.ToString(dr["departmanbirimadi"]);
                int agacGrupId = Convert.ToInt32(dr["persdepartmanbirimid"]);
                tn.Tag = new PersDepartmanBirimTag(agacGrupId, Convert.IsDBNull(dr["personelid"]) ? -1 : Convert.ToInt32(dr["personelid"]), Convert.ToString(dr["departmanbirimadi"]));
                ustNode.Nodes.Add(tn);
                AgacYukleAlt(agacGrupId, tn, genel, filtreAktif, -1);
            }

            return 0;
        }/*AgacYukleAlt*/

        public static int AgacYukle(int baslGrupId, System.Windows.Forms.TreeView agac, Genel genel, int filtreAktif, int DepartmanId)
        {
            agac.Nodes.Clear();
            string ajanset = " ";

            // With -1 the tree stays empty, because Nodes.Clear has already run, and the method
            // returns -1.
            if (DepartmanId == -1)
            {
                return -1;
            }



            TreeNode tn = null;
            if (filtreAktif != -1)
            {
                ajanset = ajanset + " and aktif = " + filtreAktif.ToString();
            }

            foreach (DataRow dr in prj1.MyDBUtils.GetAsTable("SELECT * FROM pers_departman_birimleri WHERE persdepartmanbirimid = " + baslGrupId.ToString() + " " + ajanset, genel.myDBUtils.GetConn()).Rows)
            {

                tn = new TreeNode();
                tn.Text = Convert.ToString(dr["departmanbirimadi"]);
                // The root tag takes baslGrupId, which equals the row's persdepartmanbirimid
                // because of the WHERE clause.
                tn.Tag = new PersDepartmanBirimTag(baslGrupId, Convert.IsDBNull(dr["personelid"]) ? -1 : Convert.ToInt32(dr["personelid"]), Convert.ToString(dr["departmanbirimadi"]));
                agac.Nodes.Add(tn);
                AgacYukleAlt(baslGrupId, tn, genel, filtreAktif, DepartmanId);
            }

            return 0;
        }



        /// <summary>
        /// Every node's Tag must be a PersDepartmanBirimTag or the cast throws; the method returns
        /// the first match in depth-first order, or null when there is none.
        /// </summary>
        public static TreeNode AgacGrupAra(TreeNodeCollection nodes, int agacGrupId)
        {
            TreeNode result = null;
            bool found = false;
            foreach (TreeNode node in nodes)
            {
                if (((PersDepartmanBirimTag)node.Tag).PersDepartmanBirimId == agacGrupId)
                {
                    found = true;
                    result = node;
                }
                if (!found)
                {
                    result = AgacGrupAra(node.Nodes, agacGrupId);
                }
                if (result != null)
                {
                    break;
                }
            }

            return result;
        }





    }



}
