/*
 * Lists the Google Analytics hit kinds, from page views to screen views.
 */
using UnityEngine;

public enum GoogleAnalyticsHitType 
{
  PAGEVIEW,
  APPVIEW,
  EVENT,
  TRANSACTION,
  ITEM,
  SOCIAL,
  EXCEPTION,
  TIMING,
  SCREENVIEW
};
