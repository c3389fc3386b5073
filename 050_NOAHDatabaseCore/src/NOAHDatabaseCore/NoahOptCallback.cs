using NOAHDatabaseCore;
using Noah.DataInterface.Interface.Hearmate;
using NOAHError.OLD_NOAHError;
using NoahOpt200;
using NoahOpt200.BioMath;
using NoahOpt200.Model;
using System.Windows;
namespace NOAHDatabaseCore
{
}
