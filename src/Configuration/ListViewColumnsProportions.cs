/*
 * Saves and restores list view column widths for each pair of form name and list view name, kept
 * in machineSettings.ColumnsProportions. Lock first applies any stored widths, then hooks the
 * form's Closing event so that the current widths are written back into the same list. Columns are
 * matched by header text, not by index, so reordering columns keeps their widths but renaming a
 * header loses its stored width. Only columns present when Lock runs are restored, and each call
 * adds another Closing handler.
 */
namespace TeachMe.Application.Configuration
{
    #region Usings

    using System.Collections.Generic;
    using System.Windows.Forms;

    #endregion

    public class ListViewColumnsProportions
    {
        #region Static Methods

        /// <summary>
        /// Example: a stored entry {Name = "Word", Width = 120} for this form and list view sets
        /// the column headed "Word" to 120 pixels. Columns with no stored entry keep their current
        /// width, and a stored name with no column is ignored.
        /// </summary>
        public static void Lock(Form parentForm, ListView listView, MachineSettings machineSettings)
        {
            foreach (var proportions in machineSettings.ColumnsProportions)
            {
                // Only the first entry that matches both names is applied; the outer break stops
                // the search there.
                if (proportions.ParentFormName == parentForm.Name && proportions.Name == listView.Name)
                {
                    foreach (ColumnHeader column in listView.Columns)
                    {
                        foreach (var data in proportions.Columns)
                        {
                            if (data.Name == column.Text)
                            {
                                column.Width = data.Width;
                                break;
                            }
                        }
                    }
                    break;
                }
            }

            parentForm.Closing += delegate
                                  {
                                      ListViewColumnsProportions prop = null;

                                      // This loop has no break, so if several entries match, the
                                      // last one is the one rewritten.
                                      foreach (var proportions in machineSettings.ColumnsProportions)
                                      {
                                          if (proportions.ParentFormName == parentForm.Name && proportions.Name == listView.Name)
                                          {
                                              prop = proportions;
                                          }
                                      }

                                      // The entry is created and its widths rewritten inside the
                                      // scope returned by Edit, which is disposed when the block
                                      // ends.
                                      using (machineSettings.Edit())
                                      {
                                          if (prop == null)
                                          {
                                              prop = new ListViewColumnsProportions();
                                              prop.ParentFormName = parentForm.Name;
                                              prop.Name = listView.Name;
                                              prop.Columns = new List<ColumnData>();
                                              machineSettings.ColumnsProportions.Add(prop);
                                          }

                                          // Stored columns are replaced rather than merged, so
                                          // names that are no longer in the list view drop out.
                                          prop.Columns.Clear();
                                          foreach (ColumnHeader column in listView.Columns)
                                          {
                                              prop.Columns.Add(new ColumnData
                                                                   {
                                                                       Name = column.Text,
                                                                       Width = column.Width
                                                                   });
                                          }
                                      }
                                  };
        }


        #endregion

        #region Nested classes

        public class ColumnData
        {
            public string Name { get; set; }

            public int Width { get; set; }
        }

        #endregion

        #region Public Properties

        public string ParentFormName { get; set; }

        public string Name { get; set; }

        public List<ColumnData> Columns { get; set; }

        #endregion
    }
}
