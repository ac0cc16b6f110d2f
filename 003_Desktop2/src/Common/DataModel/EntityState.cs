/*
 * Mirrors EF Core entity states using distinct power-of-two values.
 */
namespace Desktop2.Common.DataModel;

public enum EntityState {
    Detached = 1,
    Unchanged = 2,
    Added = 4,
    Deleted = 8,
    Modified = 16,
}
