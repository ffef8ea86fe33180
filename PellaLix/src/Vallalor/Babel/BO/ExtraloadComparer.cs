/*
 * Four orderings of DeliveryItem lists that move extra-load and over-filled items to one end.
 * Items fall into four ranks: null, regular, over-filled and extra-load. The Last variants sort
 * null, regular, over-filled, extra-load; the First variants sort null, extra-load, over-filled,
 * regular. The Delivery variants test QuantityDelivered against QuantityOrdered, and the Picking
 * variants test QuantityActual. Items of the same rank compare as equal, and List.Sort is not
 * stable, so their relative order is not kept.
 */
using System.Collections.Generic;

namespace Vallalor.Babel.BO {

    /// <summary>
    /// Example: an item with 5 ordered and 6 delivered is over-filled, while one with 5 ordered and
    /// 5 delivered is regular, so the 5/5 item sorts first and any extra-load item after both.
    /// </summary>
    public class ExtraloadLastDeliveryComparer : IComparer<DeliveryItem> {

        public int Compare(DeliveryItem x, DeliveryItem y) {
            // Null handling is the same in all four comparers: null sorts before any item, and two
            // nulls are equal.
            if (x == null) {
                if (y == null) {
                    return 0;
                } else {
                    return -1;
                }
            } else {
                if (y == null) {
                    return 1;
                } else {
                    // IsExtraLoad is checked before quantities, so an extra-load item lands at the
                    // extra-load end even if it is also over-filled.
                    if (x.IsExtraLoad) {
                        if (y.IsExtraLoad) {
                            return 0;
                        } else {
                            return 1;
                        }
                    } else {
                        if (y.IsExtraLoad) {
                            return -1;
                        } else {
                            // Strict comparison: delivered equal to ordered counts as regular.
                            if (x.QuantityDelivered > x.QuantityOrdered) {
                                if (y.QuantityDelivered > y.QuantityOrdered) {
                                    return 0;
                                } else {
                                    return 1;
                                }
                            } else {
                                if (y.QuantityDelivered > y.QuantityOrdered) {
                                    return -1;
                                } else {
                                    return 0;
                                }
                            }
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Mirror of ExtraloadLastDeliveryComparer for non-null items: extra-load first, then
    /// over-delivered, then regular; nulls still come first.
    /// </summary>
    public class ExtraloadFirstDeliveryComparer : IComparer<DeliveryItem> {

        public int Compare(DeliveryItem x, DeliveryItem y) {
            if (x == null) {
                if (y == null) {
                    return 0;
                } else {
                    return -1;
                }
            } else {
                if (y == null) {
                    return 1;
                } else {
                    if (x.IsExtraLoad) {
                        if (y.IsExtraLoad) {
                            return 0;
                        } else {
                            return -1;
                        }
                    } else {
                        if (y.IsExtraLoad) {
                            return 1;
                        } else {
                            if (x.QuantityDelivered > x.QuantityOrdered) {
                                if (y.QuantityDelivered > y.QuantityOrdered) {
                                    return 0;
                                } else {
                                    return -1;
                                }
                            } else {
                                if (y.QuantityDelivered > y.QuantityOrdered) {
                                    return 1;
                                } else {
                                    return 0;
                                }
                            }
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Same ranking as ExtraloadLastDeliveryComparer, but over-filled is judged by QuantityActual
    /// instead of QuantityDelivered.
    /// </summary>
    public class ExtraloadLastPickingComparer : IComparer<DeliveryItem> {

        public int Compare(DeliveryItem x, DeliveryItem y) {
            if (x == null) {
                if (y == null) {
                    return 0;
                } else {
                    return -1;
                }
            } else {
                if (y == null) {
                    return 1;
                } else {
                    if (x.IsExtraLoad) {
                        if (y.IsExtraLoad) {
                            return 0;
                        } else {
                            return 1;
                        }
                    } else {
                        if (y.IsExtraLoad) {
                            return -1;
                        } else {
                            // Example: 10 ordered with 12 actual counts as over-filled and sorts
                            // after an item with 10 actual.
                            if (x.QuantityActual > x.QuantityOrdered) {
                                if (y.QuantityActual > y.QuantityOrdered) {
                                    return 0;
                                } else {
                                    return 1;
                                }
                            } else {
                                if (y.QuantityActual > y.QuantityOrdered) {
                                    return -1;
                                } else {
                                    return 0;
                                }
                            }
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Mirror of ExtraloadLastPickingComparer for non-null items: extra-load, then QuantityActual
    /// above QuantityOrdered, then the rest.
    /// </summary>
    public class ExtraloadFirstPickingComparer : IComparer<DeliveryItem> {

        public int Compare(DeliveryItem x, DeliveryItem y) {
            if (x == null) {
                if (y == null) {
                    return 0;
                } else {
                    return -1;
                }
            } else {
                if (y == null) {
                    return 1;
                } else {
                    if (x.IsExtraLoad) {
                        if (y.IsExtraLoad) {
                            return 0;
                        } else {
                            return -1;
                        }
                    } else {
                        if (y.IsExtraLoad) {
                            return 1;
                        } else {
                            if (x.QuantityActual > x.QuantityOrdered) {
                                if (y.QuantityActual > y.QuantityOrdered) {
                                    return 0;
                                } else {
                                    return -1;
                                }
                            } else {
                                if (y.QuantityActual > y.QuantityOrdered) {
                                    return 1;
                                } else {
                                    return 0;
                                }
                            }
                        }
                    }
                }
            }
        }
    }
}
