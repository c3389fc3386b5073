/*
 * Extends BasicObject with a user's initials, name, login name and GUID; only the login name is
 * capped, at 30 characters.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace Privevex.Noah.NoahServerRESTModel
{
    public class User : BasicObject
    {
        public string UserInitials { get; set; }

        public string UserName { get; set; }

        [MaxLength(30)]
        [StringLength(30)]
        public string LoginName { get; set; }

        public Guid UserGUID { get; set; }
    }
}
