/*
 * License states; Demo is first and therefore the default value.
 */
namespace Desktop2;

public enum LicenseStatusEnum {
    Demo,
    Active,
    Deactive
}
