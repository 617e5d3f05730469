/*
 * Delegate for callbacks that receive a manager ID and the saved people.
 */
using TortaVia.NetTrmp.Common.BLL.Import;
using TortaVia.Office.Excel;
using System.Collections.Generic;

namespace TortaVia.NetTrmp.Common.BLL
{
    public delegate void PeopleSavedHandler(string managerId,List<Model.People> peoples);
}
