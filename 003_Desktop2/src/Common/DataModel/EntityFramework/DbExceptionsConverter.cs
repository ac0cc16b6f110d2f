using System;
using Microsoft.EntityFrameworkCore;

namespace Desktop2.Common.DataModel.EntityFramework {
    /// <summary>
    /// Turns what EF Core and the entity model throw on save or delete into a DbException with a
    /// message for the user.
    /// </summary>
    public static class DbExceptionsConverter {
        public static DbException Convert(FakturaData.FakturaValidationException exception) {
            return new DbException(exception.Message, "Błąd walidacji", exception);
        }
        public static DbException Convert(DbUpdateException exception) {
            // The innermost exception holds the database's own reason (constraint, lock, ...).
            Exception przyczyna = exception;
            while(przyczyna.InnerException != null)
                przyczyna = przyczyna.InnerException;
            return new DbException(przyczyna.Message, "Błąd zapisu do bazy danych", exception);
        }
    }
}
