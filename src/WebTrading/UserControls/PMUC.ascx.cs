/*
 * Builds a page menu from Web.sitemap: for every node whose title matches, it adds a hyperlink per
 * child page, so duplicate titles add links twice and no match adds nothing.
 */
using System.Web;
using System.Web.UI.WebControls;

public partial class PMUC : System.Web.UI.UserControl
{
    // Adds a link for each page under the Web.sitemap node titled strMenuName.
    public void CreatePageMenu(string strMenuName)
    {
        foreach (SiteMapNode objMenu in SiteMap.RootNode.GetAllNodes())
        {
            if (objMenu.Title != strMenuName)
                continue;

            // Only direct children are linked, not deeper descendants.
            foreach (SiteMapNode objPage in objMenu.ChildNodes)
            {
                HyperLink lnkPage = new HyperLink();
                lnkPage.Text = objPage.Title;
                lnkPage.NavigateUrl = objPage.Url;
                phPageMenu.Controls.Add(lnkPage);
            }
        }
    }
}
