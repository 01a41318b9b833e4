/*
 * Lists the four conditions an assertion can check: true, false, null and not null.
 */
namespace Dalledor {
  internal enum AssertionConditionType
  {
    IS_TRUE,
    IS_FALSE,
    IS_NULL,
    IS_NOT_NULL,
  }
}
